using UnityEngine;

public static class LayerMaskExtensions {
	// The index of the lowest layer in the mask; 0 (Default) for an empty mask.
	public static int ToLayerNumber(this LayerMask mask) {
		for (int layer = 0; layer < 32; layer++) {
			if ((mask.value & (1 << layer)) != 0) {
				return layer;
			}
		}
		return 0;
	}
}
