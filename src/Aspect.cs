using UnityEngine;

/// <summary>
/// Maps a normalized (0..1) point into a rect.
/// </summary>
public static class Aspect {
	public static Vector2 TransformFromRect(Vector2 n01, Rect container) {
		return new Vector2(container.x + n01.x * container.width, container.y + n01.y * container.height);
	}
}
