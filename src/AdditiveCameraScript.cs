/*
 * Base for camera effects that add their offset to the final blended camera position.
 */
using UnityEngine;

public abstract class AdditiveCameraScript : MonoBehaviour {
	public abstract void GetPositionOffset(ref Vector3 offset, Vector3 fwd, Vector3 up);
}
