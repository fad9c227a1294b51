using UnityEngine;
using System;
using Event = UnityEngine.Event;

public class SimpleCameraControl : CameraScript
{
	public float lookHeightOffset = 0.9f;

	#region Unity Callbacks
	private CombatantManager _combatantManager;

	private CombatantManager combatantManager {
		get {
			if (_combatantManager == null) {
				var managers = GameObject.FindWithTag ("Managers");
				_combatantManager = managers.GetComponentInChildren<CombatantManager> ();
			}
			return _combatantManager;
		}
	}

	float height;
	float distance; // from center to side
	float fieldOfView;

	/// <summary>
	/// Read once here. GetFieldOfView returns it every frame.
	/// </summary>
	void Awake () {
		// hopefully this is at the default FOV
		// because we don't have a good way to find out the default FOV
		// short of instantiating cameras and throwing them away.
		fieldOfView = Camera.mainCamera.fieldOfView;
	}

	/// <summary>
	/// Distance and height come from the camera's starting position relative to the fighters'
	/// ground-plane midpoint.
	/// </summary>
	void Start () {
		var bluePos = Math.FlattenY(combatantManager.blue.worldPosition);
		var redPos = Math.FlattenY(combatantManager.red.worldPosition);
		var between = redPos - bluePos;
		var center = bluePos + between * .5f;
		distance = (center - Math.FlattenY(transform.position)).magnitude;
		height = transform.position.y;
	}

	/// <summary>
	/// Targets a point on the ground-plane perpendicular through the fighters' midpoint, at the
	/// starting distance and height. Which side depends on the blue-to-red order. If the fighters
	/// coincide, Normalize gives zero and the target is the midpoint.
	/// </summary>
	public override void GetPositionAndLookVector(ref Vector3 pos, 
			ref Vector3 forward, ref Vector3 up) {
				// find the central line
				var pBlue = Math.FlattenY(combatantManager.blue.worldPosition);
				var pRed = Math.FlattenY(combatantManager.red.worldPosition);
				var pBetween = pRed - pBlue;
				var pCenter = pBlue + pBetween * .5f;
				
				pBetween.Normalize();
				// find a line perpendicular to the central line
				var orth = Vector3.Cross(Vector3.up, pBetween);
				
				Debug.DrawLine(pCenter - orth * .3f, pCenter + orth * .3f);
				Debug.DrawLine(pCenter - pBetween * .3f, pCenter + pBetween * .3f);
				
				// go out on the ARC line from the center of the arena to meet the camera
				var cam = pCenter + orth * distance;
				
				// know camera height
				cam.y = height;
				
				// move at a predefined speed
				var smoothing = Time.deltaTime * 5;
				// The factor is about 0.083 at 60 fps. Vector3.Lerp clamps it at 1 on long frames.
				pos = Vector3.Lerp(pos, cam, smoothing);
				
				// look at the center between the combatants, slightly above the ground
				up = Vector3.up;
				forward = Vector3.Lerp(forward, (pCenter + Vector3.up * lookHeightOffset) - cam, smoothing);
	}

	public override void GetFieldOfView(ref float fov) {
				fov = fieldOfView;
	}
	#endregion
}
