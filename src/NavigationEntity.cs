using UnityEngine;

/// <summary>
/// Names the transform that navigation (grounding) moves.
/// </summary>
public class NavigationEntity : MonoBehaviour {
	public Transform connectedTransform;

	void Awake() {
		if (connectedTransform == null) {
			connectedTransform = transform;
		}
	}
}
