/*
 * Static helpers for Unity Rect, Vector2 and Texture2D geometry: bounding boxes, centering, UV
 * remapping, translation and resizing about an anchor. Every scaling overload ends in the
 * four-argument GrowRect, and SetCenter combines Center with MoveRect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * Utilities for Rect, Vector2, Texture2D etc.
 **/
public static class RectangleUtils {
	//
	// Compound rects
	//
	
	public static Rect CompoundRect (IEnumerable<Rect> rects) {
		// Seeds form an inverted box, so an empty sequence returns negative width and height, and
		// rects lying wholly below zero still stretch top or right to zero.
		float top = 0;
		float bottom = Screen.height;
		float left = Screen.width;
		float right = 0;
		foreach (Rect rect in rects) {
			if (rect.yMax > top) top = rect.yMax;
			if (rect.yMin < bottom) bottom = rect.yMin;
			if (rect.xMax > right) right = rect.xMax;
			if (rect.xMin < left) left = rect.xMin;
		}
		return new Rect(left, bottom, right - left, top - bottom);
	}
	
	//
	// Centers
	//
	
	public static Vector2 Center (Rect r) {
		return new Vector2(r.x + r.width * 0.5f, r.y + r.height * 0.5f);
	}
	
	public static Rect SetCenter (Rect r, Vector2 center) {
		Vector2 oldCenter = Center(r);
		Vector2 move = center - oldCenter;
		return MoveRect(r, move);
	}
	
	//
	// UV coordinates
	//

	public static Vector2 FractUV(Vector2 uv, Rect uvRect) {
		// Maps 0..1 coordinates into uvRect, e.g. uv (0.5, 0.5) in rect (0.2, 0, 0.4, 1) gives
		// (0.4, 0.5).
		return new Vector2(uvRect.xMin + uv.x * uvRect.width, uvRect.yMin + uv.y * uvRect.height);
	}
	
	//
	// Movement
	//
	
	public static Rect MoveRect(Rect rect, Vector2 amount) {
		return new Rect(rect.x + amount.x, rect.y + amount.y, rect.width, rect.height);
	}
	
	//
	// Scaling
	//
	
	public static Rect ScaleRect(Rect rect, float scale) {
		return ScaleRect(rect, scale, new Vector2(0.5f, 0.5f));
	}

	public static Rect ScaleRect (Rect rect, float scale, Vector2 center) {
		// Scale 2 on width 10 adds 10.
		return GrowRect(rect, rect.width * (scale - 1), rect.height * (scale - 1), center);
	}

	public static Rect GrowRect (Rect rect, float x, float y) {
		return GrowRect(rect, x, y, new Vector2(0.5f, 0.5f));
	}

	public static float CalculateAspect (Rect rect) {
		// Float division, so zero height yields infinity or NaN.
		return rect.width / rect.height;
	}
	
	public static float CalculateAspect (Texture2D tex) {
		return (float)tex.width / (float)tex.height;
	}

	public static Rect GrowRect (Rect rect, float x, float y, Vector2 center) {
		rect.width += x;
		rect.height += y;
		// Anchor 0 keeps x fixed and 1 keeps xMax fixed; x 10, width 20, grow 4, anchor 0.5 gives
		// x 8, width 24.
		rect.x -= center.x * x;
		rect.y -= center.y * y;
		return rect;
	}
}
