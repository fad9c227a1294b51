// Project class missing from the first commit: names the transform that navigation (grounding) moves.
using UnityEngine;

public class NavigationEntity : MonoBehaviour {
	public Transform connectedTransform;

	void Awake() {
		if (connectedTransform == null) {
			connectedTransform = transform;
		}
	}
}
