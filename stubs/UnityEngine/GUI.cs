// Stand-in for Unity's immediate-mode GUI: GUI, GUIStyle, GUIContent, GUISkin, Event, GUIText, Font, TextAsset; draws are recorded, not rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Imitates Unity's immediate-mode GUI but renders nothing, unlike Unity, which draws to the
	/// screen. Each control drawn during a Repaint event becomes a DrawRecord in GUI.Draws, with
	/// its rect mapped to screen pixels through GUI.matrix and the open scroll views. RunFrame
	/// builds one frame's events from Input (Layout, then left-mouse and key events, then Repaint),
	/// resets the GUI state before each one and runs every OnGUI for it. Press remembers the
	/// pressed control by its rect between events, so a button clicks only when the same rect gets
	/// both the mouse down and the mouse up.
	/// </summary>
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12 }

	public class Event {
		public static Event current { get; set; }
		public EventType type;
		internal Vector2 screenPos;
		// GUI coordinates: top-left origin, through the inverse of GUI.matrix and inside the open scroll views.
		public Vector2 mousePosition { get { return GUI.ToLocal(screenPos); } }
		public void Use() { type = EventType.Used; }
	}

	public static class GUI {
		public class DrawRecord {
			public string kind, text, texture;
			public Rect rect;
			public int depth;
			public Color color;
			public bool enabled;
			public override string ToString() {
				string s = string.Format(CultureInfo.InvariantCulture, "{0} ({1:0},{2:0} {3:0}x{4:0})", kind, rect.x, rect.y, rect.width, rect.height);
				if (!string.IsNullOrEmpty(text)) s += " \"" + text.Replace("\n", "\\n") + "\"";
				if (texture != null) s += " tex=" + texture;
				if (depth != 0) s += " depth=" + depth;
				if (color.a < 1f) s += " alpha=" + color.a.ToString("0.##", CultureInfo.InvariantCulture);
				return enabled ? s : s + " disabled";
			}
		}
		public static List<DrawRecord> Draws = new List<DrawRecord>();
		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static GUISkin _skin, defaultSkin;
		public static GUISkin skin {
			get { return _skin ?? (_skin = defaultSkin ?? (defaultSkin = ScriptableObject.CreateInstance<GUISkin>())); }
			set { _skin = value; }
		}

		// Open scroll views: content offset (GUI space) and clip rect (screen pixels).
		static readonly Stack<(Vector2 offset, Rect clip)> views = new Stack<(Vector2, Rect)>();
		static Vector2 offset { get { return views.Count > 0 ? views.Peek().offset : Vector2.zero; } }
		static Rect hot;
		static bool hasHot;

		internal static Vector2 ToLocal(Vector2 p) {
			return new Vector2((p.x - matrix.m03) / matrix.m00, (p.y - matrix.m13) / matrix.m11) - offset;
		}
		static Rect ToScreen(Rect r) {
			Vector2 o = offset;
			return new Rect(matrix.m00 * (r.x + o.x) + matrix.m03, matrix.m11 * (r.y + o.y) + matrix.m13, matrix.m00 * r.width, matrix.m11 * r.height);
		}
		static Rect Clip(Rect r, Rect c) {
			float x = Mathf.Max(r.x, c.x), y = Mathf.Max(r.y, c.y);
			return new Rect(x, y, Mathf.Max(0, Mathf.Min(r.x + r.width, c.x + c.width) - x), Mathf.Max(0, Mathf.Min(r.y + r.height, c.y + c.height) - y));
		}

		internal static void Record(string kind, Rect r, string text, Texture tex) {
			if (Event.current == null || Event.current.type != EventType.Repaint) return;
			Rect s = ToScreen(r);
			if (views.Count > 0) {
				s = Clip(s, views.Peek().clip);
				if (s.width <= 0 || s.height <= 0) return;
			}
			Draws.Add(new DrawRecord { kind = kind, rect = s, text = text, texture = tex == null ? null : tex.name ?? "?", depth = depth, color = color, enabled = enabled });
		}

		internal static void RunFrame(Action callAllOnGUI) {
			var events = new List<Event> { new Event { type = EventType.Layout } };
			if (Input.GetMouseButtonDown(0)) events.Add(new Event { type = EventType.MouseDown });
			if (Input.GetMouseButtonUp(0)) events.Add(new Event { type = EventType.MouseUp });
			foreach (KeyCode k in Input.keysDown) events.Add(new Event { type = EventType.KeyDown });
			foreach (KeyCode k in Input.keysUp) events.Add(new Event { type = EventType.KeyUp });
			events.Add(new Event { type = EventType.Repaint });
			Vector3 m = Input.mousePosition;
			try {
				foreach (Event e in events) {
					e.screenPos = new Vector2(m.x, Screen.height - m.y);
					if (e.type == EventType.Repaint) Draws.Clear();
					ResetState();
					Event.current = e;
					EventType t = e.type;
					callAllOnGUI();
					if (t == EventType.MouseUp) hasHot = false;
				}
			} finally {
				Event.current = null;
			}
		}

		// The defaults every OnGUI starts from (the skin too, as in Unity).
		internal static void ResetState() {
			color = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			depth = 0;
			_skin = null;
			views.Clear();
		}

		static bool SameRect(Rect a, Rect b) {
			return Mathf.Abs(a.x - b.x) < 0.5f && Mathf.Abs(a.y - b.y) < 0.5f && Mathf.Abs(a.width - b.width) < 0.5f && Mathf.Abs(a.height - b.height) < 0.5f;
		}

		// 1 = clicked (mouse up inside after mouse down inside), 2 = held inside, 0 = nothing.
		static int Press(Rect r) {
			Event e = Event.current;
			if (e == null || !enabled) return 0;
			Rect k = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);
			bool inside = r.Contains(e.mousePosition), mine = hasHot && SameRect(hot, k);
			switch (e.type) {
			case EventType.MouseDown:
				if (inside) { hot = k; hasHot = true; e.Use(); }
				return 0;
			case EventType.MouseUp:
				if (!mine) return 0;
				hasHot = false;
				e.Use();
				return inside ? 1 : 0;
			case EventType.Layout:
			case EventType.Repaint:
				return mine && inside && Input.GetMouseButton(0) ? 2 : 0;
			}
			return 0;
		}

		public static void Label(Rect r, string text) { Label(r, new GUIContent(text), skin.label); }
		public static void Label(Rect r, string text, GUIStyle style) { Label(r, new GUIContent(text), style); }
		public static void Label(Rect r, GUIContent c, GUIStyle style) { Record("label", r, c.text, c.image ?? style.normal.background); }

		public static void Box(Rect r, string text) { Box(r, new GUIContent(text), skin.box); }
		public static void Box(Rect r, string text, GUIStyle style) { Box(r, new GUIContent(text), style); }
		public static void Box(Rect r, GUIContent c) { Box(r, c, skin.box); }
		public static void Box(Rect r, GUIContent c, GUIStyle style) { Record("box", r, c.text, c.image ?? style.normal.background); }

		public static bool Button(Rect r, string text) { return Button(r, new GUIContent(text), skin.button); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, new GUIContent(text), style); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Button(r, new GUIContent(image), style); }
		public static bool Button(Rect r, GUIContent c, GUIStyle style) {
			Record("button", r, c.text, c.image ?? style.normal.background);
			return Press(r) == 1;
		}

		public static bool RepeatButton(Rect r, string text, GUIStyle style) {
			Record("button", r, text, style.normal.background);
			return Press(r) != 0;
		}

		public static bool Toggle(Rect r, bool value, string text) {
			Record("toggle", r, (value ? "[x] " : "[ ] ") + text, skin.toggle.normal.background);
			return Press(r) == 1 ? !value : value;
		}

		public static void DrawTexture(Rect r, Texture image) {
			if (image != null) Record("texture", r, null, image);
		}
		/// <summary>
		/// texCoords and alphaBlend are ignored and the whole texture is recorded for the rect,
		/// unlike Unity, which draws only the given part of the texture.
		/// </summary>
		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords, bool alphaBlend) {
			if (image != null) Record("texture", r, null, image);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
			return BeginScrollView(position, scrollPosition, viewRect, skin.horizontalScrollbar, skin.verticalScrollbar);
		}
		/// <summary>
		/// Draws no scrollbars, ignores viewRect and both scrollbar styles, and returns
		/// scrollPosition unchanged, unlike Unity, which draws scrollbars and returns the position
		/// after the user scrolls or drags. It only pushes the clip rect and content offset that
		/// Record, ToLocal and Press use until EndScrollView.
		/// </summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) {
			Rect clip = ToScreen(position);
			if (views.Count > 0) clip = Clip(clip, views.Peek().clip);
			views.Push((offset + new Vector2(position.x, position.y) - scrollPosition, clip));
			return scrollPosition;
		}
		public static void EndScrollView() {
			if (views.Count > 0) views.Pop();
		}
	}

	public class GUIStyleState {
		public Texture2D background;
		public Color textColor = Color.black;
		internal GUIStyleState Copy() { return (GUIStyleState)MemberwiseClone(); }
	}

	public class GUIStyle {
		public static GUIStyle none { get; } = new GUIStyle { name = "none" };
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
		public RectOffset border = new RectOffset(), padding = new RectOffset(), margin = new RectOffset(), overflow = new RectOffset();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
		public Vector2 contentOffset;

		public GUIStyle() {}
		public GUIStyle(GUIStyle o) {
			name = o.name; font = o.font; fontSize = o.fontSize; alignment = o.alignment; wordWrap = o.wordWrap; contentOffset = o.contentOffset;
			normal = o.normal.Copy(); hover = o.hover.Copy(); active = o.active.Copy(); focused = o.focused.Copy();
			onNormal = o.onNormal.Copy(); onHover = o.onHover.Copy(); onActive = o.onActive.Copy(); onFocused = o.onFocused.Copy();
			border = Copy(o.border); padding = Copy(o.padding); margin = Copy(o.margin); overflow = Copy(o.overflow);
		}
		static RectOffset Copy(RectOffset r) { return new RectOffset { left = r.left, right = r.right, top = r.top, bottom = r.bottom }; }

		// Fixed glyph box: 0.6 x fontSize wide, 1.2 x fontSize high (fontSize 0 = 12).
		float glyph { get { return fontSize > 0 ? fontSize : 12; } }
		/// <summary>
		/// The font is not consulted, unlike Unity, which measures the text with the style's font.
		/// </summary>
		public Vector2 CalcSize(GUIContent c) {
			string[] lines = string.IsNullOrEmpty(c.text) ? new string[0] : c.text.Split('\n');
			float w = lines.Length == 0 ? 0 : lines.Max(l => l.Length) * glyph * 0.6f, h = lines.Length * glyph * 1.2f;
			if (c.image != null) { w += c.image.width; h = Mathf.Max(h, c.image.height); }
			return new Vector2(w + padding.left + padding.right, h + padding.top + padding.bottom);
		}

		/// <summary>
		/// hasKeyboardFocus is ignored, so the focused and onFocused states are never picked,
		/// unlike Unity, which uses them when the control has keyboard focus.
		/// </summary>
		public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) {
			GUIStyleState s = on ? (isActive ? onActive : isHover ? onHover : onNormal) : (isActive ? active : isHover ? hover : normal);
			GUI.Record(isActive ? "draw:active" : isHover ? "draw:hover" : "draw", position, content.text, content.image ?? s.background ?? normal.background);
		}
	}

	public class GUIContent {
		public string text;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; text = ""; }
	}

	public class GUISkin : ScriptableObject {
		public GUIStyle box = new GUIStyle { name = "box" }, button = new GUIStyle { name = "button" }, toggle = new GUIStyle { name = "toggle" };
		public GUIStyle label = new GUIStyle { name = "label" }, textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" };
		public GUIStyle horizontalScrollbar = new GUIStyle { name = "horizontalscrollbar" }, verticalScrollbar = new GUIStyle { name = "verticalscrollbar" };
		public GUIStyle verticalScrollbarThumb = new GUIStyle { name = "verticalscrollbarthumb" };
		public GUIStyle verticalScrollbarUpButton = new GUIStyle { name = "verticalscrollbarupbutton" };
		public GUIStyle verticalScrollbarDownButton = new GUIStyle { name = "verticalscrollbardownbutton" };
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUISkin() { name = "DefaultSkin"; }

		public GUIStyle FindStyle(string styleName) {
			GUIStyle[] builtIn = { box, button, toggle, label, textField, textArea, horizontalScrollbar, verticalScrollbar, verticalScrollbarThumb, verticalScrollbarUpButton, verticalScrollbarDownButton };
			return builtIn.Concat(customStyles ?? new GUIStyle[0]).FirstOrDefault(s => s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
		}
	}

	public class Font : Object {
		Material _material;
		public Font(string name) { this.name = name; }
		public Material material { get { return _material ?? (_material = new Material("GUI/Text Shader")); } set { _material = value; } }
	}

	public class TextAsset : Object {
		public string text { get; set; }
	}

	public class GUIElement : Behaviour {
		public virtual Rect GetScreenRect(Camera camera) { return new Rect(0, 0, 0, 0); }
	}

	public class GUILayer : Behaviour {}

	public class GUIText : GUIElement {
		Material _material;
		public string text;
		public Font font;
		public int fontSize;
		public TextAlignment alignment;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public float lineSpacing = 1f;
		public Vector2 pixelOffset;
		public Material material { get { return _material ?? (_material = new Material("GUI/Text Shader")); } set { _material = value; } }

		// Position is the viewport point of transform.position (plus pixelOffset), glyphs as in GUIStyle.CalcSize.
		public override Rect GetScreenRect(Camera camera) {
			Texture target = camera != null ? camera.targetTexture : null;
			float sw = target != null ? target.width : Screen.width, sh = target != null ? target.height : Screen.height;
			float g = fontSize > 0 ? fontSize : 12;
			string[] lines = string.IsNullOrEmpty(text) ? new string[0] : text.Split('\n');
			float w = lines.Length == 0 ? 0 : lines.Max(l => l.Length) * g * 0.6f, h = lines.Length * g * 1.2f * lineSpacing;
			Vector3 p = transform.position;
			float x = p.x * sw + pixelOffset.x, y = p.y * sh + pixelOffset.y;
			string a = anchor.ToString();
			if (a.EndsWith("Center")) x -= w / 2; else if (a.EndsWith("Right")) x -= w;
			if (a.StartsWith("Upper")) y -= h; else if (a.StartsWith("Middle")) y -= h / 2;
			return new Rect(x, y, w, h);
		}
	}
}
