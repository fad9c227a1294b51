/*
 * Each LateUpdate, raises the root by the extra height the pelvis would gain if its height above
 * the grounding point were scaled by legFactor.
 */
using UnityEngine;

public class LegCorrection : MonoBehaviour {
    public float legFactor = 1.1f;
    public Transform rootTransform;
    public Transform pelvis;
    public Transform groundingTransform;

    private float pelvicHeight;

    private void LateUpdate() {
        pelvicHeight = (pelvis.position - groundingTransform.position).y;
        var targetPelvicHeight = pelvicHeight * legFactor;
        // Equals pelvicHeight * (legFactor - 1); a height of 1.0 with factor 1.1 lifts the root by
        // 0.1.
        var diff = targetPelvicHeight - pelvicHeight;

        rootTransform.position += Vector3.up * diff;
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(groundingTransform.position, groundingTransform.position + Vector3.up * pelvicHeight);
    }
}
