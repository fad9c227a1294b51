using UnityEngine;

/// <summary>
/// Root motion: carries the pelvis's animated horizontal motion to the root transform.
/// </summary>
public class RMCComputer : MonoBehaviour {
	public Transform pelvis;
	public Transform rootNode;
	public bool applyMotionToRootTransform = true;
	// A bigger step per second (the clip looped or restarted) is not motion.
	public float maxSpeed = 12f;

	// Pelvis positions in the root's space.
	Vector3 restPosition;
	Vector3 lastPosition;
	int computedFrame = -1;

	void Awake() {
		if (rootNode == null) {
			rootNode = transform;
		}
	}

	void Start() {
		Initialize();
	}

	/// <summary>
	/// Takes the pelvis's current place over the root as its rest place.
	/// </summary>
	public void Initialize() {
		if (pelvis == null) {
			return;
		}
		restPosition = rootNode.InverseTransformPoint(pelvis.position);
		lastPosition = restPosition;
	}

	void LateUpdate() {
		ComputeRootMotion();
		ResetPelvisPosition();
	}

	/// <summary>
	/// Moves the root by the pelvis's horizontal move since the last frame (once per frame).
	/// </summary>
	public void ComputeRootMotion() {
		if (pelvis == null || computedFrame == Time.frameCount) {
			return;
		}
		computedFrame = Time.frameCount;
		Vector3 here = rootNode.InverseTransformPoint(pelvis.position);
		Vector3 step = here - lastPosition;
		lastPosition = here;
		step.y = 0;
		if (applyMotionToRootTransform && step.magnitude <= maxSpeed * Time.deltaTime) {
			rootNode.position += rootNode.TransformDirection(step);
		}
	}

	/// <summary>
	/// Puts the pelvis back over its rest place horizontally, so the body stays on the root.
	/// </summary>
	public void ResetPelvisPosition() {
		if (pelvis == null) {
			return;
		}
		Vector3 here = rootNode.InverseTransformPoint(pelvis.position);
		pelvis.position = rootNode.TransformPoint(new Vector3(restPosition.x, here.y, restPosition.z));
	}
}
