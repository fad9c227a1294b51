/*
 * Draws a stat bar that shows only the filled fraction of a texture. The texture is clipped inside
 * a GUI scroll view whose visible rect is cut to that fraction, using a cached skin with blank
 * scrollbar styles so no scrollbars appear.
 */
using UnityEngine;

public static class Stats {
	
	public enum DrainDirection {
		up,
		down,
		left,
		right,
	}
	
	static GUISkin _empty = null;
	static GUISkin emptySkin {
		get {
			// A copy of the live GUI.skin, so the custom styles and scrollbar changes below leave
			// that skin itself as it was.
			if (_empty == null) {
				_empty = (GUISkin)Object.Instantiate(GUI.skin);
				_empty.customStyles = new GUIStyle[3];
				GUIStyle s = new GUIStyle(GUIStyle.none);
				s.name = "verticalscrollbardownbuttonthumb";
				_empty.customStyles[0] = s;
				s = new GUIStyle(GUIStyle.none);
				s.name = "verticalscrollbardownbuttonupbutton";
				_empty.customStyles[1] = s;
				s = new GUIStyle(GUIStyle.none);
				s.name = "verticalscrollbardownbuttonthumb";
				_empty.customStyles[2] = s;
				s = new GUIStyle(GUIStyle.none);
				s.name = "verticalscrollbardownbuttondownbutton";
				_empty.customStyles[2] = s;

				_empty.verticalScrollbar = GUIStyle.none;
				_empty.verticalScrollbarThumb = GUIStyle.none;
				_empty.verticalScrollbarUpButton = GUIStyle.none;
				_empty.verticalScrollbarDownButton = GUIStyle.none;
			}
			return _empty;
		}
	}
	
	/// <summary>
	/// statPercentage is a fraction from 0 to 1. For right with a bar 200 wide at 0.25, the view
	/// starts 150 right of the bar's x, is 50 wide and scrolls 150 in, so the right quarter of the
	/// texture stays in place.
	/// </summary>
	public static void SimpleStatBar(Rect bar, Texture barTexture, float statPercentage, DrainDirection dir) {
		
		Rect scrollRect = bar;
		
		Vector2 scroll = Vector2.zero;
		
		switch (dir) {
		case DrainDirection.right:
			scrollRect.x += scrollRect.width * (1f - statPercentage);
			scroll.x += scrollRect.width * (1f - statPercentage);
			scrollRect.width *= statPercentage;
			break;
		case DrainDirection.left:
			scrollRect.width *= statPercentage;
			break;
		case DrainDirection.down:
			scrollRect.y += scrollRect.height * (1f - statPercentage);
			scroll.y += scrollRect.height * (1f - statPercentage);
			scrollRect.height *= statPercentage;
			break;
		case DrainDirection.up:
			scrollRect.height *= statPercentage;
			break;
		}
		
		// Moving the content rect to the view's origin lets the scroll offset alone pick the
		// visible slice.
		bar.x = 0;
		bar.y = 0;
		
		GUI.skin = emptySkin;
		
		// Vertical drains shrink only the height, so the skin's blank vertical scrollbar styles
		// apply. Horizontal drains pass GUIStyle.none for both bars directly.
		if (dir == DrainDirection.down || dir == DrainDirection.up) {
			GUI.BeginScrollView(scrollRect, scroll, bar);
		}
		else {
			GUI.BeginScrollView(scrollRect, scroll, bar, GUIStyle.none, GUIStyle.none);
		}
		
		GUI.DrawTexture(bar, (Texture2D)barTexture);
		
		GUI.EndScrollView();
			
	}
	
}
