/*
 * Keeps one scene-wide registry of Element2D objects keyed by identifier, and offers static
 * helpers that find an element by name and draw it with Unity's immediate-mode GUI using its rect,
 * content, table cells and style. Awake fills the registry in play mode. Each draw helper saves
 * GUI.matrix, lets the element set its own matrix, draws, then restores the saved matrix. Update
 * compares the screen size with the stored size, and on any difference a coroutine notifies root
 * elements, subscribed components and listeners before it records the new size. In edit mode the
 * static editor properties find the master through its tag instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class Master2D : MonoBehaviour
{
	public interface IResolutionListener
	{
		void OnResolutionChanged(int oldWidth, int oldHeight);
	}

	private static Master2D instance = null;
	/// <summary>
	/// Finds the master by the Master2D tag on every access rather than through instance, and works
	/// only outside play mode. It throws when no tagged object carries the component, and the
	/// static editor properties below inherit both throws.
	/// </summary>
	public static Master2D getMasterInEditor
	{
		get
		{
			if (!Application.isPlaying)
			{
				GameObject master = GameObject.FindWithTag("Master2D");
				Master2D component = master == null ? null : master.GetComponent<Master2D>();
				if (component == null)
				{
					throw new Exception("A Master2D object is required to use Element2D objects!");
				}
				return component;
			}
			else
			{
				throw new Exception("getMasterInEditor requires editor mode!");
			}
		}
	}
	public static bool hide {
		get {
			return Master2D.getMasterInEditor.hideAllElements;
		}
		set {
			Master2D.getMasterInEditor.hideAllElements = value;
		}
	}
	public static Element2D selection {
		get {
			return Master2D.getMasterInEditor.editorSelection;
		}
		set {
			Master2D.getMasterInEditor.editorSelection = value;
		}
	}
	public static GUIStyle manipulatorStyle {
		get {
			return Master2D.getMasterInEditor.editorManipulatorStyle;
		}
	}
	public static GUIStyle borderStyle {
		get {
			return Master2D.getMasterInEditor.editorSimpleBorderStyle;
		}
	}
	public static GUIStyle lineStyle {
		get {
			return Master2D.getMasterInEditor.editorLineStyle;
		}
	}
	public static Texture2D anchorIcon {
		get {
			return Master2D.getMasterInEditor.editorAnchorIcon;
		}
	}
	public static Color anchorColor {
		get {
			return Master2D.getMasterInEditor.editorAnchorColor;
		}
	}
	public static Texture2D pivotIcon {
		get {
			return Master2D.getMasterInEditor.editorPivotIcon;
		}
	}
	public static Color pivotColor {
		get {
			return Master2D.getMasterInEditor.editorPivotColor;
		}
	}
	public static Rect screenRect {
		get
		{
			return new Rect(0, 0, Screen.width, Screen.height);
		}
	}
	public GUIStyle editorManipulatorStyle;
	public GUIStyle editorSimpleBorderStyle;
	public GUIStyle editorLineStyle;
	public Texture2D editorAnchorIcon;
	public Texture2D editorPivotIcon;
	public Color editorAnchorColor;
	public Color editorPivotColor;
	public bool hideAllElements = false;
	public GUISkin gameSkin = null;
	/// <summary>
	/// When true, the button helpers draw every button in its hover state whatever the mouse is
	/// doing.
	/// </summary>
	public static bool highlight = false;
	/// <summary>
	/// When true, buttons show no mouse hover and report no presses; highlight can still force the
	/// hover look.
	/// </summary>
	public static bool disableMouse = false;
	private Element2D editorSelection;
	/// <summary>
	/// Each of these components gets a SendMessage of OnResolutionChanged with no arguments after a
	/// resolution change; destroyed components are skipped.
	/// </summary>
	private List<Component> subscribed = new List<Component>();
	private List<IResolutionListener> subscribedListeners = new List<IResolutionListener>();
	private ElementSorter elementSorter = new ElementSorter();

	/// <summary>
	/// Screen size as of the last finished notification. Update compares against it, and listeners
	/// receive it before the coroutine refreshes it.
	/// </summary>
	[HideInInspector]
	public int currentWidth;
	[HideInInspector]
	public int currentHeight;
	/// <summary>
	/// Created in Awake and filled there only in play mode; AddElement2D adds to it later.
	/// </summary>
	private Dictionary<string, Element2D> namesToElement;
	/// <summary>
	/// Returns the smallest depth among tagged elements, or 1000 when there are none or none is
	/// lower. For depths 5, -2 and 12 it returns -2.
	/// </summary>
	public static int GetMinimumDepth()
	{
		int minimumDepth = 1000;
		GameObject[] GUIObjects = GameObject.FindGameObjectsWithTag("Element2D");
		for (int cnt = 0; cnt < GUIObjects.Length; cnt++)
		{
			Element2D elem = GUIObjects[cnt].GetComponent<Element2D>();
			if (elem && elem.depth < minimumDepth)
			{
				minimumDepth = elem.depth;
			}
		}

		return minimumDepth;
	}

	/// <summary>
	/// A duplicate identifier is only logged, and the element already registered stays. A
	/// successful add starts a resolution notification, so every root element receives
	/// OnResolutionChanged.
	/// </summary>
	public void AddElement2D(Element2D e2d)
	{
		if (namesToElement.ContainsKey(e2d.identifier))
		{
			Debug.LogError("An element named '" + e2d.identifier + "' already exists, fool! This is probably Jordan's fault.");
		}
		else
		{
			namesToElement.Add(e2d.identifier, e2d);
			OnResolutionChanged();
		}
	}
	void Awake()
	{
		// Recorded first so the notification started at the end of Awake passes the current screen
		// size.
		currentWidth = Screen.width;
		currentHeight = Screen.height;
		// A second master in play mode destroys its own GameObject and leaves instance to the
		// first.
		if (Application.isPlaying && instance)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;

		namesToElement = new Dictionary<string, Element2D>();
		if(Application.isPlaying)
		{
			GameObject[] GUIObjects = GameObject.FindGameObjectsWithTag("Element2D");
			
			foreach(GameObject go in GUIObjects)
			{
				Element2D elem = go.GetComponent<Element2D>();
				if(elem == null)
				{
					Debug.LogWarning(go.name + " has Element2D tag but no Element2D script");
				}
			}
			
			foreach(GameObject go in GUIObjects)
			{
				Element2D elem = go.GetComponent<Element2D>();
				// An object tagged Element2D without the script was warned of above and is skipped.
				if(elem == null)
				{
					continue;
				}
				// With duplicates, the element that FindGameObjectsWithTag returned first keeps
				// the identifier; later ones are logged and can't be reached by name.
				if(namesToElement.ContainsKey(elem.identifier))
				{
					Debug.LogError("Duplicate identifier '"+elem.identifier+"' detected", elem.gameObject);
				}
				else
				{
					namesToElement.Add(elem.identifier, elem);
				}
			}
		}
		// Runs in edit mode as well and starts the notification coroutine.
		OnResolutionChanged();
	}

	/// <summary>
	/// The subscribe methods go through instance, so a master must already have run Awake. Adding
	/// the same object twice notifies it twice, and Remove takes out one entry.
	/// </summary>
	public static void SubscribeToResolutionUpdates(Component component)
	{
		instance.subscribed.Add(component);
	}
	public static void UnsubscribeFromResolutionUpdates(Component component)
	{
		instance.subscribed.Remove(component);
	}
	
	public static void SubscribeToResolutionUpdates(IResolutionListener listener)
	{
		instance.subscribedListeners.Add(listener);
	}
	public static void UnsubscribeFromResolutionUpdates(IResolutionListener listener)
	{
		instance.subscribedListeners.Remove(listener);
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Like every identifier helper below, this throws from GetElement when no element has the
	/// identifier.
	/// </summary>
	public static int GetColumnCount(string identifier)
	{
		Element2D elem = instance.GetElement(identifier);
		return elem.tableSettings.columns;
	}
	public static int GetRowCount(string identifier)
	{
		Element2D elem = instance.GetElement(identifier);
		return elem.tableSettings.rows;
	}
	public static Rect Rectangle(string identifier)
	{
		return instance.GetElement(identifier).rect;
	}
	/// <summary>
	/// Rect is a struct, so this shifts a copy and the element's stored rect is unchanged.
	/// </summary>
	public static Rect Rectangle(string identifier, Vector2 offset)
	{
		Rect r = Rectangle(identifier);
		r.x += offset.x;
		r.y += offset.y;
		return r;
	}
	
	public static Rect Rectangle(string identifier, int column, int row)
	{
		Element2D elem = instance.GetElement(identifier);
		return elem.tableSettings.GetRect(elem.rect, column, row);
	}
	
	public static Rect Rectangle(string identifier, int column, int row, Vector2 offset)
	{
		Rect r = Rectangle(identifier, column, row);
		r.x += offset.x;
		r.y += offset.y;
		return r;
	}
	
	public static Rect RectangleRow(string identifier, int row)
	{
		Element2D elem = instance.GetElement(identifier);
		return elem.tableSettings.GetRectRow(elem.rect, row);
	}
	
	public static Rect RectangleColumn(string identifier, int col)
	{
		Element2D elem = instance.GetElement(identifier);
		return elem.tableSettings.GetRectColumn(elem.rect, col);
	}
	
	/// <summary>
	/// Spans a block of table cells: keeps the position of the first cell's rect and takes xMax and
	/// yMax from the second cell's rect. Bounds given in either order are swapped first so the
	/// lower index comes first.
	/// </summary>
	public static Rect RectangleStretch(string identifier, int rowa, int rowb, int cola, int colb)
	{
		if(rowa > rowb)
		{
			// Swap without a temporary: with rowa 5 and rowb 2, rowa becomes 7, rowb 7-2=5, then
			// rowa 7-5=2.
			rowa += rowb;
			rowb = rowa - rowb;
			rowa -= rowb;
		}
		if(cola > colb)
		{
			cola += colb;
			colb = cola - colb;
			cola -= colb;
		}
		Element2D elem = instance.GetElement(identifier);
		Rect r1 = elem.tableSettings.GetRect(elem.rect, cola, rowa);
		Rect r2 = elem.tableSettings.GetRect(elem.rect, colb, rowb);
		r1.xMax = r2.xMax;
		r1.yMax = r2.yMax;
		return r1;
	}
	
	public static void SetRectangle(string identifier, Rect r)
	{
		instance.GetElement(identifier).rect = r;
	}
	public static Rect ScaledRectangle(string identifier, Vector2 scale)
	{
		Element2D elem = instance.GetElement(identifier);
		Rect r = elem.rect;
		return elem.aspectSettings.ScaleAroundAnchor(r, scale);
	}
	/// <summary>
	/// Grows the element's rect around its anchor, and never shrinks it, until the content measured
	/// in the style plus the style's border fits.
	/// </summary>
	public static Rect ScaledRectangle(string identifier, GUIStyle s, GUIContent c)
	{
		Element2D elem = instance.GetElement(identifier);
		Rect r = elem.rect;
		Vector2 size = s.CalcSize(c);
		size.x += s.border.left + s.border.right;
		size.y += s.border.top + s.border.bottom;
		// Each factor is at least 1. For a rect 50 wide, content measuring 80 wide after borders
		// gives 1.6, and content 30 wide gives 1.
		Vector2 sc = new Vector2(Mathf.Max(1, size.x/r.width), Mathf.Max(1, size.y/r.height));
		return elem.aspectSettings.ScaleAroundAnchor(r, sc);
	}
	
	public static GUIContent Content(string identifier)
	{
		return instance.GetElement(identifier).content;
	}
	
	public static void ApplyGUIMatrix(string identifier)
	{
		instance.GetElement(identifier).SetGUIMatrix();
	}
	public static void ApplyGUIMatrix(string identifier, float scaleOnHover, float scaleTime)
	{
		instance.GetElement(identifier).SetGUIMatrix(scaleOnHover, scaleTime);
	}
	/// <summary>
	/// Picks the element's style from the master's gameSkin, or from the current GUI.skin when
	/// gameSkin is null. The identifier type needs a custom style named after the element's
	/// identifier and throws without one. Types the switch does not list return null, which the
	/// draw helpers treat as a request for the default style.
	/// </summary>
	private static GUIStyle StyleImpl(Master2D src, Element2D elem)
	{
		GUIStyle ret = null;
		GUISkin skinToUse = src.gameSkin ?? GUI.skin;
		
		if(elem.style == StyleType.identifier)
		{
			ret = skinToUse.FindStyle(elem.identifier);
			if(ret == null)
			{
				throw new Exception("element '" + elem.name + "' uses style type 'identifier', but the master does not have a style defined for " + elem.identifier);
			}
		}
		else if(elem.style == StyleType.none)
		{
			ret = GUIStyle.none;
		}
		else
		{
			switch(elem.style)
			{
				case StyleType.button:
				ret = skinToUse.button;
				break;
				
				case StyleType.box:
				ret = skinToUse.box;
				break;
				
				case StyleType.label:
				ret = skinToUse.label;
				break;
				
				case StyleType.textField:
				ret = skinToUse.textField;
				break;
				
				case StyleType.textArea:
				ret = skinToUse.textArea;
				break;
				
				case StyleType.toggle:
				ret = skinToUse.toggle;
				break;
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Edit-mode variant that reads the skin of the master found by tag.
	/// </summary>
	public static GUIStyle StyleEditor(Element2D elem)
	{
		return StyleImpl(getMasterInEditor, elem);
	}
	
	public static GUIStyle Style(string identifier)
	{
		Element2D elem = instance.GetElement(identifier);
		return StyleImpl(instance, elem);
	}
	
	public static GUIStyle Style(string identifier, int column, int row)
	{
		return instance.GetElement(identifier).tableSettings.GetSyle(column, row);
	}
	
	/// <summary>
	/// Although it is an instance method, it reads the static instance's dictionary.
	/// </summary>
	private Element2D GetElement(string identifier)
	{
		Element2D e2d = null;
		if(!instance.namesToElement.TryGetValue(identifier, out e2d))
		{
			throw new Exception("GUI Element '"+identifier+"' not found");
		}
		return e2d;
	}
	
	public static bool HasElement2D(string identifier)
	{
		return instance.namesToElement.ContainsKey(identifier);
	}
	public static Element2D GetElement2D(string identifier)
	{
		return instance.GetElement(identifier);
	}
	
	/// <summary>
	/// Passing -1 for scale and time makes the full overload use plain SetGUIMatrix.
	/// </summary>
	public static bool Button(string identifier)
	{
		return Button(identifier, -1, -1);
	}
	
	public static bool Button(string identifier, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		GUIStyle usedStyle = StyleImpl(instance, elem);
		return Button(identifier, usedStyle, elem.content, scale, time);
	}
	
	public static bool Button(string identifier, GUIStyle style, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		return Button(identifier, style, elem.content, scale, time);
	}
	
	public static bool Button(string identifier, GUIContent content, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		GUIStyle usedStyle = StyleImpl(instance, elem);
		return Button(identifier, usedStyle, content, scale, time);
	}
	
	/// <summary>
	/// All Button overloads end here. Restoring GUI.matrix afterwards keeps later GUI calls from
	/// being drawn with this element's transform. A null style falls back to the current skin's
	/// button style.
	/// </summary>
	public static bool Button(string identifier, GUIStyle style, GUIContent content, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);

		Matrix4x4 oldMatrix = GUI.matrix;
		// The hover-scaling matrix is used only when scale and time are both positive.
		if(scale > 0 && time > 0)
		{
			elem.SetGUIMatrix(scale, time);
		}
		else
		{
			elem.SetGUIMatrix();
		}
		bool pressed;
		if(style != null)
		{
			pressed = ButtonWithStyle(elem.rect, elem.rect, style, content, highlight);
		}
		else
		{
			pressed = ButtonWithStyle(elem.rect, elem.rect, GUI.skin.button, content, highlight);
		}
		GUI.matrix = oldMatrix;
		return pressed;
	}
	
	public static bool RepeatButton(string identifier)
	{
		return RepeatButton(identifier, -1, -1);
	}
	
	public static bool RepeatButton(string identifier, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		GUIStyle usedStyle = StyleImpl(instance, elem);
		return RepeatButton(identifier, usedStyle, elem.content, scale, time);
	}
	
	public static bool RepeatButton(string identifier, GUIStyle style, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		return RepeatButton(identifier, style, elem.content, scale, time);
	}
	
	public static bool RepeatButton(string identifier, GUIContent content, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		GUIStyle usedStyle = StyleImpl(instance, elem);
		return RepeatButton(identifier, usedStyle, content, scale, time);
	}
	
	/// <summary>
	/// Same flow as Button, but pressing goes through GUI.RepeatButton, so it reports true while
	/// the button is held.
	/// </summary>
	public static bool RepeatButton(string identifier, GUIStyle style, GUIContent content, float scale, float time)
	{
		Element2D elem = instance.GetElement(identifier);
		Matrix4x4 oldMatrix = GUI.matrix;
		if(scale > 0 && time > 0)
		{
			elem.SetGUIMatrix(scale, time);
		}
		else
		{
			elem.SetGUIMatrix();
		}
		bool pressed;
		if(style != null)
		{
			pressed = RepeatButtonWithStyle(elem.rect, elem.rect, style, content, highlight);
		}
		else
		{
			pressed = RepeatButtonWithStyle(elem.rect, elem.rect, GUI.skin.button, content, highlight);
		}
		GUI.matrix = oldMatrix;
		return pressed;
	}
	
	public static void Box(string identifier)
	{
		Element2D elem = instance.GetElement(identifier);
		GUIStyle usedStyle = StyleImpl(instance, elem);
		Matrix4x4 oldMatrix = GUI.matrix;
		elem.SetGUIMatrix();
		if(usedStyle != null)
		{
			GUI.Box(elem.rect, elem.content, usedStyle);
		}
		else
		{
			GUI.Box(elem.rect, elem.content);
		}
		GUI.matrix = oldMatrix;
	}
	
	/// <summary>
	/// With no image nothing is drawn, though the matrix is still set and restored.
	/// </summary>
	public static void Image(string identifier)
	{
		Element2D elem = instance.GetElement(identifier);
		Matrix4x4 oldMatrix = GUI.matrix;
		elem.SetGUIMatrix();
		if(elem.content.image != null)
		{
			GUI.DrawTexture(elem.rect, elem.content.image);
		}
		GUI.matrix = oldMatrix;
	}
	
	/// <summary>
	/// Counts the mouse as over the element only where the sampled pixel's alpha exceeds threshold.
	/// It samples the element's image, or failing that its style's normal background. It returns
	/// false outside the rect or when it has neither texture.
	/// </summary>
	public static bool OnPixelPerfectMouseOver(string identifier, float threshold)
	{
		Element2D elem = instance.GetElement(identifier);
		Vector2 mpos = Event.current.mousePosition;
		if(elem.rect.Contains(mpos))
		{
			Texture2D checkon = null;
			if(elem.content.image != null)
			{
				// The cast requires the image to be a Texture2D.
				checkon = (Texture2D)elem.content.image;
			}
			else
			{
				GUIStyle usedStyle = StyleImpl(instance, elem);
				if(usedStyle != null && usedStyle.normal.background != null)
				{
					checkon = usedStyle.normal.background;
				}
			}

			if(checkon != null)
			{
				return Imaging.ReadTexture(mpos, elem.rect, checkon).a > threshold;
			}
		}
		return false;
	}
	
	public static void TextWithOutline(Rect r, string text, GUIStyle style)
	{
		TextWithOutline(r, text, style, Color.black, new Vector2(1, 1));
	}
	
	/// <summary>
	/// Draws the style's background once with no text. It then clears the background and draws the
	/// text in dropColor once for each offset, and finally draws the text in its own colour on top.
	/// One offset gives a drop shadow, several around the text give an outline. The style is
	/// changed in place and its colour, background and content offset are put back before
	/// returning.
	/// </summary>
	public static void TextWithOutline(Rect r, string text, GUIStyle style, Color dropColor, params Vector2[] offset)
	{
		Color txt = style.normal.textColor;
		Texture2D bg = style.normal.background;
		GUI.Label(r, string.Empty, style);
		style.normal.background = null;
		style.normal.textColor = dropColor;
		for(int i = 0; i < offset.Length; ++i)
		{
			style.contentOffset += offset[i];
			GUI.Label(r, text, style);
			// Undoing each offset keeps the shifts from adding up across iterations.
			style.contentOffset -= offset[i];
		}
		style.normal.textColor = txt;
		GUI.Label(r, text, style);
		style.normal.background = bg;
	}
	
	public static void TextWithDropShadow(Rect r, string text, GUIStyle style, Color dropColor, Vector2 offset)
	{
		TextWithOutline(r, text, style, dropColor, new Vector2[]{ offset });
	}
	
	public static void TextWithDropShadow(string identifier, string text, GUIStyle style, Color dropColor, Vector2 offset)
	{
		Element2D elem = instance.GetElement(identifier);
		Matrix4x4 currentMatrix = GUI.matrix;
		elem.SetGUIMatrix();
		TextWithOutline(elem.rect, text, style, dropColor, offset);
		GUI.matrix = currentMatrix;
	}
	
	public static void TextWithDropShadow(string identifier, string text, Color dropColor, Vector2 offset)
	{
		Element2D elem = instance.GetElement(identifier);
		Matrix4x4 currentMatrix = GUI.matrix;
		elem.SetGUIMatrix();
		TextWithOutline(elem.rect, text, StyleImpl(instance, elem), dropColor, offset);
		GUI.matrix = currentMatrix;
	}
	
	
	/// <summary>
	/// On Repaint it draws art itself and returns false. Hover is shown when the mouse is over
	/// click and the mouse is enabled, or when forceHover is set. The active look shows while the
	/// left mouse button is held. On other events an invisible GUI.Button over click detects the
	/// press.
	/// </summary>
	static bool ButtonWithStyle(Rect art, Rect click, GUIStyle style, GUIContent content, bool forceHover)
	{
		if(Event.current.type == EventType.Repaint)
		{
			bool hover = (click.Contains(Event.current.mousePosition) && !disableMouse) || forceHover;
			bool clicked = hover && Input.GetMouseButton(0);
			style.Draw(art, content, hover, clicked, false, false);
			return false;
		}
		else if(!disableMouse)
		{
			return GUI.Button(click, string.Empty, GUIStyle.none);
		}
		else
		{
			return false;
		}
	}
	
	public static bool ButtonWithStyle(Rect art, GUIStyle style, GUIContent content)
	{
		return ButtonWithStyle(art, art, style, content, highlight);
	}

	/// <summary>
	/// Same split as ButtonWithStyle, with an invisible GUI.RepeatButton taking the input.
	/// </summary>
	static bool RepeatButtonWithStyle(Rect art, Rect click, GUIStyle style, GUIContent content, bool forceHover)
	{
		if(Event.current.type == EventType.Repaint)
		{
			bool hover = (click.Contains(Event.current.mousePosition) && !disableMouse) || forceHover;
			bool clicked = hover && Input.GetMouseButton(0);
			style.Draw(art, content, hover, clicked, false, false);
			return false;
		}
		else if(!disableMouse)
		{
			return GUI.RepeatButton(click, string.Empty, GUIStyle.none);
		}
		else
		{
			return false;
		}
	}
	public static void UpdateSelection()
	{
		SelectionChanged();
	}
	
	/// <summary>
	/// Among tagged elements that report wasClicked and are not position-locked, the one that sorts
	/// first under elementSorter becomes the editor selection. When none qualify the selection is
	/// cleared. It goes through getMasterInEditor, so it throws in play mode.
	/// </summary>
	public static void SelectionChanged()
	{
		List<Element2D> sortList = new List<Element2D>();
		GameObject[] GUIObjects = GameObject.FindGameObjectsWithTag("Element2D");
		foreach(GameObject go in GUIObjects)
		{
			Element2D element = go.GetComponent<Element2D>();
			// Elements with the tag but no Element2D script are skipped.
			if(element != null && element.wasClicked && !element.lockPosition)
			{
				sortList.Add(element);
			}
		}
		sortList.Sort(getMasterInEditor.elementSorter);
		if(sortList.Count > 0)
		{
			getMasterInEditor.editorSelection = sortList[0];
		}
		else
		{
			getMasterInEditor.editorSelection = null;
		}
	}
	
	void OnResolutionChanged()
	{
		StartCoroutine(_OnResolutionChanged());
	}
	
	IEnumerator _OnResolutionChanged()
	{
		// On the Windows standalone and web players notification waits one frame.
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			yield return null;
		}
		
		GameObject[] e2dGos = GameObject.FindGameObjectsWithTag("Element2D");
		foreach(GameObject go in e2dGos)
		{
			Element2D e2d = go.GetComponent<Element2D>();
			// Only root elements are told directly; elements whose parent is also tagged Element2D
			// are left to their parents. Objects tagged without the script are skipped.
			if(e2d != null && (e2d.transform.parent == null || e2d.transform.parent.tag != "Element2D"))
			{
				e2d.OnResolutionChanged(currentWidth, currentHeight);
			}
		}
		
		foreach(Component co in subscribed)
		{
			if(co)
			{
				co.SendMessage("OnResolutionChanged");
			}
		}
		
		foreach(IResolutionListener listener in subscribedListeners)
		{
			listener.OnResolutionChanged(currentWidth, currentHeight);
		}
		
		// Refreshed only after every notification, so listeners receive the size from before the
		// change.
		currentWidth = Screen.width;
		currentHeight = Screen.height;
	}
	
	void Update()
	{
		// A change in either dimension starts a notification.
		if(currentWidth != Screen.width || currentHeight != Screen.height)
		{
			OnResolutionChanged();
		}
	}
}
