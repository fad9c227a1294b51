// Project class missing from the first commit: maps a normalized (0..1) point into a rect.
using UnityEngine;

public static class Aspect {
	public static Vector2 TransformFromRect(Vector2 n01, Rect container) {
		return new Vector2(container.x + n01.x * container.width, container.y + n01.y * container.height);
	}
}
