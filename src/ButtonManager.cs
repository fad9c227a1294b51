using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen's subscribed GUI buttons (mouse hover and clicks, keyboard selection), drawn through HandleButton.
/// </summary>
public class ButtonManager : MonoBehaviour {
	class Button {
		public string id;
		// Null: the Element2D named id gives the rect.
		public HUDIcon.RectangleSettings area;
		public bool keyboardSelect;
		public bool sound;
		public bool pressed;
		public bool held;
		public bool handled;
		public int clickFrame = -10;

		public Rect rect {
			get { return area != null ? area.rect : Master2D.Rectangle(id); }
		}
	}

	List<Button> buttons = new List<Button>();
	string selected;
	bool selectedByMouse;
	Vector3 lastMouse = new Vector3(-1, -1, 0);

	public void SubscribeButton(string id) {
		Subscribe(id, null, false, false);
	}

	public void SubscribeButton(string id, bool keyboardSelect) {
		Subscribe(id, null, keyboardSelect, false);
	}

	public void SubscribeButton(string id, SoundType sound) {
		Subscribe(id, null, false, true);
	}

	/// <summary>
	/// A table cell is subscribed as "name(column,row)".
	/// </summary>
	public void SubscribeButton(HUDIcon.RectangleSettings area, SoundType sound) {
		Subscribe(area.element2DName + "(" + area.column + "," + area.row + ")", area, false, true);
	}

	/// <summary>
	/// The callers pass null, null and 0 for the third to fifth settings, which are ignored.
	/// </summary>
	public void SubscribeButton(string id, SoundType sound, object unused1, object unused2, int unused3, bool keyboardSelect) {
		Subscribe(id, null, keyboardSelect, true);
	}

	void Subscribe(string id, HUDIcon.RectangleSettings area, bool keyboardSelect, bool sound) {
		Button b = Find(id);
		if (b == null) {
			b = new Button();
			b.id = id;
			buttons.Add(b);
		}
		b.area = area;
		b.keyboardSelect = keyboardSelect;
		b.sound = sound;
	}

	public void UnsubscribeButton(string id) {
		buttons.RemoveAll(b => b.id == id);
		if (selected == id) {
			selected = null;
		}
	}

	Button Find(string id) {
		return buttons.Find(b => b.id == id);
	}

	/// <summary>
	/// Draws the button and returns true once per click (mouse, or Return on the selected
	/// button) of a subscribed button.
	/// </summary>
	public bool HandleButton(string id, string label, GUIStyle style) {
		Button b = Find(id);
		// The click itself comes from Update, so GUI.Button only draws here.
		GUI.Button(b != null ? b.rect : Master2D.Rectangle(id), label, style);
		if (b == null || !GUI.enabled || b.handled || b.clickFrame != Time.frameCount) {
			return false;
		}
		b.handled = true;
		return true;
	}

	public bool IsSelected(string id) {
		return selected == id;
	}

	/// <summary>
	/// True while the mouse holds the button down, and for a frame after a click.
	/// </summary>
	public bool IsBeingClicked(string id) {
		Button b = Find(id);
		return b != null && (b.held || Time.frameCount - b.clickFrame <= 1);
	}

	public bool WasClicked(string id) {
		Button b = Find(id);
		return b != null && b.clickFrame == Time.frameCount;
	}

	public void MakeSelected(string id) {
		selected = id;
		selectedByMouse = false;
	}

	void Update() {
		Vector3 mouse = Input.mousePosition;
		Vector2 guiMouse = new Vector2(mouse.x, Screen.height - mouse.y);
		bool down = Input.GetMouseButtonDown(0);
		bool up = Input.GetMouseButtonUp(0);
		string hovered = null;
		foreach (Button b in buttons.ToArray()) {
			bool inside = b.rect.Contains(guiMouse);
			if (inside && hovered == null) {
				hovered = b.id;
			}
			if (down) {
				b.pressed = inside;
			}
			if (up) {
				if (b.pressed && inside) {
					Click(b);
				}
				b.pressed = false;
			}
			b.held = b.pressed && inside && Input.GetMouseButton(0);
		}
		// The mouse takes the selection only when it moves or clicks, so a keyboard selection
		// stays under a resting pointer.
		if (mouse != lastMouse || down || up) {
			if (hovered != null) {
				selected = hovered;
				selectedByMouse = true;
			} else if (selectedByMouse) {
				selected = null;
				selectedByMouse = false;
			}
		}
		lastMouse = mouse;

		if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow)) {
			Step(1);
		}
		if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) {
			Step(-1);
		}
		if (Input.GetKeyDown(KeyCode.Return) && selected != null) {
			Button b = Find(selected);
			if (b != null && b.keyboardSelect) {
				Click(b);
			}
		}
	}

	/// <summary>
	/// Moves the selection through the keyboard-selectable buttons in subscription order.
	/// </summary>
	void Step(int direction) {
		List<Button> list = buttons.FindAll(b => b.keyboardSelect);
		if (list.Count == 0) {
			return;
		}
		int i = list.FindIndex(b => b.id == selected);
		i = i < 0 ? (direction > 0 ? 0 : list.Count - 1) : (i + direction + list.Count) % list.Count;
		MakeSelected(list[i].id);
	}

	void Click(Button b) {
		b.clickFrame = Time.frameCount;
		b.handled = false;
		if (b.sound) {
			SharedGUI sharedGUI = Hierarchy.GetComponentWithTag<SharedGUI>();
			if (sharedGUI != null) {
				sharedGUI.PlayClick();
			}
		}
	}
}
