/*
 * Turns a bone toward a world direction while keeping it close to its parent's rotation.
 * ForceUpdate does the turn and stores the resulting facing in forward. With selfUpdate set,
 * LateUpdate repeats the turn each frame toward the last requested direction.
 */
using UnityEngine;

public class AlignBoneWithWorldVector : MonoBehaviour
{    
	public Transform affectedBone;

	public Vector3 boneFacing = new Vector3(-1, 0, 0);
	
	public float maxAngle = 45;


	void Awake ()
	{
	}


	Vector3 actualFacing;
	Vector3 desiredFacing;
	Vector3 updatedFacing;

	public Vector3 forward
	{
		get { return updatedFacing; }
	}


	public bool selfUpdate;
	public bool debug;

	Vector3 rotationAxis;

	protected Transform trans
	{
		get
		{
			if(affectedBone == null) { affectedBone = this.transform; }
			return affectedBone;
		}
	}

	protected Transform _parent;
	protected Transform par
	{
		get
		{
			if(_parent == null) { _parent = trans.parent; }
			return _parent;
		}
	}

	public void ForceUpdate(Vector3 lookDirection)
	{
		if(!enabled) { return; }

		desiredFacing = lookDirection;
		actualFacing = trans.TransformDirection(boneFacing);

		rotationAxis = Vector3.Cross(desiredFacing, actualFacing);

		float angleToFace = Math.SignedAngle(actualFacing, desiredFacing);
		// -rotationAxis equals Cross(actualFacing, desiredFacing), the axis that turns the current
		// facing toward the desired one, so the unsigned angle is enough.
		Quaternion newRot = Quaternion.AngleAxis(Mathf.Abs(angleToFace), -rotationAxis) * trans.rotation;

		float angleFromParent = Quaternion.Angle(newRot, par.rotation);
		// Example: with maxAngle 45 and a new rotation 90 degrees from the parent, the fraction is
		// 0.5, so the bone moves halfway toward it. At 45 degrees or less the fraction is 1 or
		// more, and Slerp clamps it to 1.
		float slerpFraction = maxAngle / angleFromParent;
		
		trans.rotation = Quaternion.Slerp(trans.rotation, newRot, slerpFraction);
		updatedFacing = trans.TransformDirection(boneFacing);
	}

	void LateUpdate()
	{
		if(selfUpdate)
		{
			ForceUpdate(desiredFacing);
		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(affectedBone.position, affectedBone.position + boneFacing * 0.2f);
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(trans.position, trans.position + actualFacing);
		Gizmos.color = Color.green;
		Gizmos.DrawLine(trans.position, trans.position + rotationAxis);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(trans.position, trans.position + desiredFacing);
	}

}
