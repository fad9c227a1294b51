/*
 * Draws the left camera target as a green sphere and the right one as a red sphere in the scene
 * view.
 */
using UnityEngine;

public class PlayerCameraTargets : MonoBehaviour
{
	public Transform targetLeft;
	public Transform targetRight;

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(targetLeft.position, 0.05f);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(targetRight.position, 0.05f);
	}
}
