/*
 * Moves this transform every frame to Math.Average of the footwork's left and right foot
 * positions, and draws a line between the feet with a star at the result.
 */
using UnityEngine;

public class CenterFeetPosition : MonoBehaviour
{

	public Footwork footwork;

	Transform _trans;
	Transform trans
	{
		get
		{
			if(_trans == null) { _trans = transform; }
			return _trans;
		}
	}

	Vector3 footCenter
	{
		get
		{
			return Math.Average(footwork.leftFootPosition, footwork.rightFootPosition);
		}
	}

	void Update()
	{
		trans.position = footCenter;
	}

	void OnDrawGizmos()
	{
		DrawGizmos(1);
	}

	void OnDrawGizmosSelected()
	{
		// Adds a fainter pass on top of OnDrawGizmos while the object is selected.
		DrawGizmos(0.5f);
	}

	void DrawGizmos(float alpha)
	{
		Gizmos.color = new Color(1, 1, 1, alpha);
		Gizmos.DrawLine(footwork.rightFootPosition, footwork.leftFootPosition);
		
		Gizmos.color = new Color(1, 1, 0, alpha);
		GizmosUtils.DrawPolyStarXZ(trans.position, 0.03f, 8);
	}
}
