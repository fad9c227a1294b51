/*
 * Works out which way the combatant is actually moving relative to its own facing by comparing
 * world positions between frames. It exposes the result as a heading and as the matching world
 * direction.
 */
using UnityEngine;

public class WalkDirection : MonoBehaviour
{
    private Combatant _combatant;
    private Combatant combatant {
        get { return _combatant != null ? _combatant : _combatant = Hierarchy.GetComponentInParents<Combatant>(transform); }
    }

    Vector3 prevPos;
    /// <summary>
    /// Last significant movement direction, unit length; it is kept while the combatant barely
    /// moves, so a still combatant keeps its previous heading.
    /// </summary>
    Vector3 displacement;

    public MoveDirectionType travelHeading { get; private set; }

    public Vector3 travelDirection
    {
        get
        {
            switch (travelHeading)
            {
                case MoveDirectionType.Advance:
                    return combatant.forward;
                case MoveDirectionType.Retreat:
                    return -combatant.forward;
                case MoveDirectionType.Right:
                    return combatant.right;
                case MoveDirectionType.Left:
                    return -combatant.right;
                default:
                    return combatant.forward;
            }
        }
    }

    void Awake() {
        displacement = combatant.forward;
        prevPos = combatant.worldPosition;
    }

    void Update()
    {
        travelHeading = GetTravelDirection();
    }

    MoveDirectionType GetTravelDirection() {
        Vector3 currPos = combatant.worldPosition;
        Vector3 disp = currPos - prevPos;
        // The threshold scales with frame time: at a deltaTime of 0.02, a squared movement above
        // 0.001 counts as movement.
        if (disp.sqrMagnitude > 0.05f * Time.deltaTime)
            displacement = disp.normalized;
        prevPos = currPos;

        float dot = Vector3.Dot(combatant.forward, displacement);
        // A dot of at least 0.7 in magnitude, roughly 45 degrees from the axis, picks that axis.
        // Forward is tested before right, and anything in between falls back to Advance.
        if (Mathf.Abs(dot) >= 0.7f) {
            return dot > 0f ? MoveDirectionType.Advance : MoveDirectionType.Retreat;
        }
        dot = Vector3.Dot(combatant.right, displacement);
        if (Mathf.Abs(dot) >= 0.7f) {
            return dot > 0f ? MoveDirectionType.Right : MoveDirectionType.Left;
        }
        return MoveDirectionType.Advance;
    }

    void OnDrawGizmos()
    {
        GizmosUtils.DrawArrowXZ(combatant.worldPosition, travelDirection * 0.25f, 0.15f, 0.225f);
    }
}
