using UnityEngine;

/// <summary>
/// The anchor an Element2D keeps in place when it is scaled.
/// </summary>
[System.Serializable]
public class AspectSettings {
	/// <summary>
	/// The fixed point as a fraction of the rect's size: (0, 0) top left, (0.5, 0.5) centre.
	/// </summary>
	public Vector2 anchor = new Vector2(0.5f, 0.5f);

	public Rect ScaleAroundAnchor(Rect r, Vector2 scale) {
		return RectangleUtils.GrowRect(r, r.width * (scale.x - 1), r.height * (scale.y - 1), anchor);
	}
}
