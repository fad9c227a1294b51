/*
 * Turns rootTransform gradually toward a direction or target: every public method ends in
 * TurnTowards, which passes the direction through Math.FlattenY and slerps forward toward it.
 */
using UnityEngine;

public class AI_A_FocusOn : AI_Action {
    public float rotationSpeed = 12f;
    public Transform rootTransform;

    public void LookAlong(Vector3 lookDirection)
    {
        TurnTowards(lookDirection);
    }

    public void LookAt(Vector3 position)
    {
        LookAlong(position - rootTransform.position);
    }

    public void LookAt(Transform lookTarget)
    {
        if (lookTarget == null || rootTransform == null)
            return;

        Vector3 lookDirection = lookTarget.position - rootTransform.position;

        TurnTowards(lookDirection);
    }

    void TurnTowards(Vector3 lookDirection)
    {
        lookDirection = Math.FlattenY(lookDirection);
        // Directions shorter than 0.01 are ignored; with rotationSpeed 12 at 60 fps each frame
        // covers a 0.2 fraction of the remaining turn.
        if (lookDirection.sqrMagnitude > 0.0001f)
            rootTransform.forward = Vector3.Slerp(rootTransform.forward, lookDirection, Time.deltaTime * rotationSpeed);
    }
}
