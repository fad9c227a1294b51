using UnityEngine;

public class RangeFinding : MonoBehaviour
{
    private Combatant _combatant;
    private Combatant combatant {
        get { return _combatant != null ? _combatant : _combatant = Hierarchy.GetComponentInParents<Combatant>(transform); }
    }

    public float combatRange = 2.2f; // the distance within which the combatant can attack
    public float tooCloseRange = 1.4f; // the distance within which it would look odd if the combatant was this close
    public float riskRange = 4f; // the distance within which the combatant might be in risk

    public RangeStatus rangeStatus { get; private set; }

    /// <summary>
    /// With no opponent the distance reads 0, which falls in TooClose.
    /// </summary>
    public float distanceToOpponent {
        get {
            if (combatant.opponent == null) 
                return 0f;
            else return (combatant.opponent.worldPosition - combatant.worldPosition).magnitude;
        }
    }

    void Update () {
        rangeStatus = GetRangeStatus();
    }

    /// <summary>
    /// Checked from far to near. With the defaults, 5 is Safe, 3 is TooFar, 1 is TooClose, and 2 is
    /// JustRight.
    /// </summary>
    RangeStatus GetRangeStatus() {
        float dist = distanceToOpponent;
        if (dist > riskRange)   rangeStatus = RangeStatus.Safe;
        else if (dist > combatRange) rangeStatus = RangeStatus.TooFar;
        else if (dist < tooCloseRange) rangeStatus = RangeStatus.TooClose;
        else rangeStatus = RangeStatus.JustRight;
        return rangeStatus;
    }

    void OnDrawGizmosSelected()
    {
        Vector3 offs = combatant.forward * combatRange; 
        Gizmos.color = Color.green;
        GizmosUtils.DrawArcXZ(combatant.worldPosition.FlattenY(), offs, 0.1f);
        Gizmos.color = Color.red;
        GizmosUtils.DrawArcXZ(combatant.worldPosition.FlattenY(), combatant.forward * tooCloseRange, 0.1f);
    }
}
