using UnityEngine;

/// <summary>
/// A motion control that applies some offset
/// based on how much the offsetMarker moves.
/// Test whether magnitude of move is too high.
/// Allows movement where offset is itself animated.
/// </summary>
public class OffsetMotionControl : MonoBehaviour {

    public Transform offsetMarker;

    public Vector3 displacement { get; private set; }

    /// <summary>
    /// Null until the first LateUpdate, so the first frame yields no movement.
    /// </summary>
    private Vector3? lastPos;
    
    public float magicNumber = 12f;

    void LateUpdate() {
        Vector3 here = offsetMarker.localPosition.FlattenY();
        Vector3 difference = here - (lastPos ?? here);
        // The local-space change is turned into a world direction.
        displacement = transform.TransformDirection(difference);
        lastPos = here;

        // Discard this move if the distance is too great (may have been a reset or a clash)
        if (displacement.magnitude > magicNumber * Time.deltaTime) {
            displacement = Vector3.zero;
        }
    }

    /// <summary>
    /// Applies the displacement computed in the previous frame's LateUpdate.
    /// </summary>
    void Update() {
        transform.position += displacement;
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.cyan;

        GizmosUtils.DrawArrowXZ(offsetMarker.position, displacement, 0.01f, 0.02f);
    }
}
