/*
 * Camera fixed at this object's transform that looks at the target or a stored targetPosition,
 * otherwise along its own forward; forceWorldUp picks world up over its own.
 */
using UnityEngine;

public class CameraFixedSpot : TargetedCameraScript {
    public bool forceWorldUp;

    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 fwd, ref Vector3 up) {
        pos = transform.position;

        if(target != null) {
            targetPosition = target.position;
        }

        // A targetPosition exactly at the world origin counts as no target.
        if(targetPosition != Vector3.zero) {
            fwd = (targetPosition - pos).normalized;
        }
        else {
            fwd = transform.forward;
        }

        if(forceWorldUp) {
            up = Vector3.up;
        } else {
            up = transform.up;
        }
    }
}
