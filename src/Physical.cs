using UnityEngine;

public static class Physical {
	/// <summary>
	/// The culling mask of the named layer (0 when there is no such layer).
	/// </summary>
	public static int GetLayer(string layerName) {
		int layer = LayerMask.NameToLayer(layerName);
		return layer < 0 ? 0 : 1 << layer;
	}
}
