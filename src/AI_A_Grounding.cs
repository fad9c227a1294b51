/*
 * Snaps the navigation entity's connected transform onto the surface below it each frame while
 * autoGround is set, recording the hit, its tag and the grounded state.
 */
using UnityEngine;

public class AI_A_Grounding : GroundedChecker
{
    public NavigationEntity navigationEntity;
    public LayerMask surfaceLayers;
    public float groundRaycastDistance = 5f;
    public bool autoGround = true;
    public RaycastHit groundPosition { get; protected set; }

    bool _isGrounded = false;
    public override bool isGrounded { get { return _isGrounded; } protected set { _isGrounded = value; } }

    public void Ground()
    {
        RaycastHit rayHit;
        // The ray starts groundRaycastDistance above the transform and runs 100 units down, so
        // ground slightly above the current position is still found; a miss keeps the old
        // groundPosition.
        if (Physics.Raycast(navigationEntity.connectedTransform.position + Vector3.up * groundRaycastDistance, -Vector3.up, out rayHit, 100, surfaceLayers))
        {
            groundPosition = rayHit;
            navigationEntity.connectedTransform.position = rayHit.point;
            _currentSurfaceTag = rayHit.transform.gameObject.tag;
            _isGrounded = true;
        }
        else
        {
            _isGrounded = false;
        }
    }

    void Update()
    {
        if (autoGround)
            Ground();
    }
}
