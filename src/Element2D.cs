using UnityEngine;

/// <summary>
/// One named rectangle of a screen's GUI layout (screen pixels), looked up through Master2D.
/// </summary>
public class Element2D : MonoBehaviour {
	public string identifier;
	public Rect rect;
	public GUIContent content = new GUIContent(string.Empty);
	public StyleType style;
	public int depth;
	public TableSettings tableSettings = new TableSettings();
	public AspectSettings aspectSettings = new AspectSettings();
	public bool lockPosition;
	public bool wasClicked;

	float hoverScale = 1;
	// The rectangle as laid out and the screen size it was laid out for: each new size scales from these, so a switch
	// there and back restores the layout.
	Rect layout;
	int layoutWidth, layoutHeight;

	void Start() {
		tableSettings.UpdateArrays();
	}

	/// <summary>
	/// Moves the anchor point with the screen and scales the size by the smaller of the two factors,
	/// so the element keeps its aspect. Child elements follow their parent.
	/// </summary>
	public void OnResolutionChanged(int oldWidth, int oldHeight) {
		if (layoutWidth == 0) {
			layout = rect;
			layoutWidth = oldWidth;
			layoutHeight = oldHeight;
		}
		if (layoutWidth > 0 && layoutHeight > 0 && (oldWidth != Screen.width || oldHeight != Screen.height)) {
			float sx = Screen.width / (float)layoutWidth;
			float sy = Screen.height / (float)layoutHeight;
			Vector2 anchor = aspectSettings.anchor;
			Rect r = layout;
			r.x = (r.x + r.width * anchor.x) * sx - r.width * anchor.x;
			r.y = (r.y + r.height * anchor.y) * sy - r.height * anchor.y;
			float s = Mathf.Min(sx, sy);
			rect = aspectSettings.ScaleAroundAnchor(r, new Vector2(s, s));
		}
		tableSettings.UpdateArrays();
		foreach (Transform child in transform) {
			Element2D element = child.GetComponent<Element2D>();
			if (element != null) {
				element.OnResolutionChanged(oldWidth, oldHeight);
			}
		}
	}

	public void SetGUIMatrix() {
		SetScale(1);
	}

	/// <summary>
	/// Grows the element around its anchor towards scaleOnHover while the mouse is over it, taking
	/// about scaleTime seconds.
	/// </summary>
	public void SetGUIMatrix(float scaleOnHover, float scaleTime) {
		if (Event.current.type == EventType.Repaint) {
			float target = rect.Contains(Event.current.mousePosition) ? scaleOnHover : 1;
			hoverScale = Mathf.Lerp(hoverScale, target, Mathf.Clamp01(Time.deltaTime / scaleTime));
		}
		SetScale(hoverScale);
	}

	void SetScale(float s) {
		float px = rect.x + rect.width * aspectSettings.anchor.x;
		float py = rect.y + rect.height * aspectSettings.anchor.y;
		GUI.matrix = Matrix4x4.TRS(new Vector3(px * (1 - s), py * (1 - s), 0), Quaternion.identity, new Vector3(s, s, 1));
	}
}
