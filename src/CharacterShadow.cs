using UnityEngine;

/// <summary>
/// The shadow rig (a camera looking down on one fighter) that follows its target.
/// </summary>
public class CharacterShadow : MonoBehaviour {
	GameObject target;

	public void SetTarget(GameObject target) {
		this.target = target;
	}

	void LateUpdate() {
		if (target == null) {
			return;
		}
		Vector3 p = target.transform.position;
		transform.position = new Vector3(p.x, transform.position.y, p.z);
	}

	// Forwarded by CharacterShadowHelper around the shadow camera's render; the stand-in renders
	// nothing, so there is no render state to set or restore.
	public void OnPreCull() {
	}

	public void OnPostRender() {
	}
}
