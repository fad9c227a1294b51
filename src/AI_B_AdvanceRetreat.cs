/*
 * Behaviour that closes or opens the distance to the opponent. It is valid while an opponent
 * exists and the range status is not JustRight. While active, it keeps sending TravelInput one
 * walk direction, chosen from the range status captured at activation.
 */
using UnityEngine;

public class AI_B_AdvanceRetreat : AI_State {

    Combatant _combatant;
    Combatant combatant {
        get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>()); }
    }

    RangeFinding _rangeFinding;
    RangeFinding rangeFinding {
        get { return _rangeFinding ?? (_rangeFinding = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<RangeFinding>()); }
    }

    TravelInput _travelInput;
    TravelInput travelInput {
        get { return _travelInput ?? (_travelInput = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<TravelInput>()); }
    }

    public override bool IsValid() {
        if (combatant.opponent == null) return false;
        if(rangeFinding.rangeStatus == RangeStatus.JustRight) return false;

        return true;
    }

    /// <summary>
    /// TooFar and Safe both map to Advance and TooClose maps to Retreat; any other status gives
    /// None.
    /// </summary>
    MoveDirectionType GetDesiredDirection(RangeStatus rangeStatus) {
        switch(rangeStatus) {
        case RangeStatus.TooFar:
        case RangeStatus.Safe:
            return MoveDirectionType.Advance;
        case RangeStatus.TooClose:
            return MoveDirectionType.Retreat;
        default:
            return MoveDirectionType.None;
        }
    }

    /// <summary>
    /// Only OnActivate sets this, so a state activated at TooClose retreats on every tick until it
    /// is deactivated, even after the range changes.
    /// </summary>
    RangeStatus lastStatus = RangeStatus.TooFar;

    protected override void OnActivate() {
        lastStatus = rangeFinding.rangeStatus;

        base.OnActivate();
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
    }

    public override void Behave() {
        travelInput.SetWalkInput(GetDesiredDirection(lastStatus));

        base.Behave();
    }
}
