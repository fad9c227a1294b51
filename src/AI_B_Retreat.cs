/*
 * Behaviour that backs away whenever the opponent is closer than combatDistance, sending Retreat
 * to TravelInput on every Behave call.
 */
using UnityEngine;

public class AI_B_Retreat : AI_State {

    RangeFinding _rangeFinding;
    RangeFinding rangeFinding {
        get { return _rangeFinding ?? (_rangeFinding = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<RangeFinding>()); }
    }

    TravelInput _travelInput;
    TravelInput travelInput {
        get { return _travelInput ?? (_travelInput = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<TravelInput>()); }
    }

    /// <summary>
    /// Serialized threshold in the same units as RangeFinding.distanceToOpponent.
    /// </summary>
    public float combatDistance = 1.5f;

    public override bool IsValid() {

        // The comparison is strict: with the default of 1.5, a distance of 1.2 qualifies but
        // exactly 1.5 does not.
        if (rangeFinding.distanceToOpponent < combatDistance) return true;

        return false;
    }

    protected override void OnActivate() {
        base.OnActivate();
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
    }

    public override void Behave() {
        travelInput.SetWalkInput(MoveDirectionType.Retreat);

        base.Behave();
    }

}
