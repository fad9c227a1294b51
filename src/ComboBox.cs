/*
 * A button that toggles a list of equal-height item buttons drawn under it; clicking an item
 * selects it, copies its content onto the button and closes the list. Show is called from OnGUI,
 * where it both draws and reports clicks.
 */
using UnityEngine;

/// <summary>
/// A drop-down list drawn with GUI buttons.
/// </summary>
public class ComboBox {
	public Rect rect;

	GUIContent buttonContent;
	GUIContent[] listContent;
	string buttonStyle;
	string boxStyle;
	GUIStyle listStyle;
	bool open;
	int selectedItemIndex;

	public ComboBox(Rect rect, GUIContent buttonContent, GUIContent[] listContent, string buttonStyle, string boxStyle, GUIStyle listStyle) {
		this.rect = rect;
		this.buttonContent = buttonContent;
		this.listContent = listContent;
		this.buttonStyle = buttonStyle;
		this.boxStyle = boxStyle;
		this.listStyle = listStyle;
	}

	public int SelectedItemIndex {
		get { return selectedItemIndex; }
		set {
			selectedItemIndex = value;
			// An index outside listContent throws here, because the button content is taken from
			// that array.
			buttonContent = listContent[value];
		}
	}

	/// <summary>
	/// Draws the button, and the list under it while open; returns the selected index.
	/// </summary>
	public int Show() {
		if (GUI.Button(rect, buttonContent.text, GUI.skin.FindStyle(buttonStyle) ?? GUI.skin.button)) {
			open = !open;
		}
		if (open) {
			// One button height per item, so 4 items of height 30 give a 120-pixel box.
			Rect list = new Rect(rect.x, rect.yMax, rect.width, rect.height * listContent.Length);
			GUI.Box(list, string.Empty, GUI.skin.FindStyle(boxStyle) ?? GUI.skin.box);
			for (int i = 0; i < listContent.Length; i++) {
				if (GUI.Button(new Rect(list.x, list.y + rect.height * i, rect.width, rect.height), listContent[i].text, listStyle)) {
					SelectedItemIndex = i;
					open = false;
				}
			}
		}
		return selectedItemIndex;
	}
}
