using System;
using UnityEngine;

/// <summary>
/// Describes the circular fighting area: the centre is the transform's position passed through
/// Math.FlattenY, and radius is the boundary that ArenaBoundaries enforces.
/// </summary>
public class Arena : MonoBehaviour {
	private Transform _trans;
	Transform trans {
		get {
			if (_trans == null)
				_trans = transform;
			return _trans;
		}
	}
	public Vector3 center {
		get {
			return Math.FlattenY(trans.position);
		}
	}
	public Transform startPosition_blue;
	public Transform startPosition_red;
	public float radius = 15f;
	
	/// <summary>
	/// Editor markers: the centre, an inner ring, rings at radius and 0.2 inside it, and blue and
	/// red markers at the two start transforms.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		GizmosUtils.DrawPolyStarXZ(Math.FlattenY(trans.position), 0.05f, 6);
		GizmosUtils.DrawPolyStarXZ(Math.FlattenY(trans.position), 0.4f, 16);
		GizmosUtils.DrawPolyStarXZ(Math.FlattenY(trans.position), radius - 0.2f, 20);
		GizmosUtils.DrawPolyStarXZ(Math.FlattenY(trans.position), radius, 20);
		
		Gizmos.color = Color.blue;
		GizmosUtils.DrawPolyStarXZ(Math.FlattenY(startPosition_blue.position), 0.4f, 6);
		Gizmos.color = Color.red;
		GizmosUtils.DrawPolyStarXZ(Math.FlattenY(startPosition_red.position), 0.4f, 6);
	}
}
