/*
 * Each LateUpdate, when autoGround is on, snaps the character to the ground and then raises it by
 * part of the pelvis height. Ground casts a vertical line through groundingTransform and moves
 * rootTransform by the gap to the hit. CompensateLegLength runs only if that cast hit something in
 * the same frame.
 */
using UnityEngine;

public class Grounding: MonoBehaviour 
{
	public Transform rootTransform;
	public Transform groundingTransform;
	public Transform pelvis;
	public LayerMask groundLayers;

	public float raycastHeight = 5;
	public float raycastDistance = 10;
	
	public bool autoGround = true;
	
	public float legFactor = 1.1f;

    
    private float pelvicHeight;
	private bool isGrounded;
	
	void LateUpdate() 
	{
		if (autoGround)
		{
			Ground();
			CompensateLegLength();
		}
	}
	
	public void Ground()
	{
		isGrounded = false;

        // The line starts raycastHeight above the grounding point, so ground up to 5 units higher
        // is also found with the defaults.
        Vector3 linecastStart = groundingTransform.position + Vector3.up * raycastHeight;
        Vector3 linecastEnd = groundingTransform.position - Vector3.up * raycastDistance;

		RaycastHit hit;
		if (Physics.Linecast(linecastStart, linecastEnd, out hit, groundLayers))
		{
            Debug.DrawLine(groundingTransform.position, hit.point, Color.yellow);

		    Vector3 hitPointToGroundingTransform = hit.point - groundingTransform.position;
		        
            // Moving the root by this gap lands groundingTransform on the hit point, as long as it
            // moves with rootTransform.
            rootTransform.position += hitPointToGroundingTransform;
			
			isGrounded = true;
		}
	}
	
	void CompensateLegLength()
	{		
		if (!isGrounded) return;
		
		Vector3 pelvisToRoot = pelvis.position - groundingTransform.position;
		pelvicHeight = pelvisToRoot.y;
		float legLength = pelvicHeight * legFactor;
		// For example, with legFactor 1.1 and the pelvis 0.9 above the grounding point, the root
		// rises 0.99 − 0.9 = 0.09. A factor of 1 adds nothing.
		float compensateY = legLength - pelvicHeight;
		
		rootTransform.position += Vector3.up * compensateY;
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
        Gizmos.DrawLine(groundingTransform.position, groundingTransform.position + Vector3.up * pelvicHeight);
	}
}
