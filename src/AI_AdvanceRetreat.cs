/*
 * Picks the walk animation clip: beyond 1.8 units from the opponent the plain forward or backward
 * clip is used, and closer in a stance-specific clip chosen by the current footing.
 */
using UnityEngine;

public class AI_AdvanceRetreat : AI_Walk {
    public StancedAnimationSet advanceSet = new StancedAnimationSet();
    public StancedAnimationSet retreatSet = new StancedAnimationSet();
    public string walkForward = string.Empty, walkBackward = string.Empty;

    Footwork _footwork;
    Footwork footwork
    {
        get
        {
            // Looked up lazily on the combatant's children and cached; the lookup repeats while it
            // stays null.
            return _footwork ?? (_footwork = combatant.GetComponentInChildren<Footwork>());
        }
    }

    RangeFinding _rangeFinding;
    RangeFinding rangeFinding
    {
        get
        {
            return _rangeFinding ?? (_rangeFinding = combatant.GetComponentInChildren<RangeFinding>());
        }
    }

    protected override string GetAnim(MoveDirectionType walkDirection)
    {
        float distance = rangeFinding.distanceToOpponent;
        bool isFarAway = distance > 1.8f;

        // At distance 2.5, Retreat gives walkBackward; at 1.0 it gives retreatSet's clip for the
        // footing. Other directions give an empty string.
        if (walkDirection == MoveDirectionType.Retreat)
            return isFarAway ? walkBackward : retreatSet.GetClipForStance(footwork.footing);
        else if (walkDirection == MoveDirectionType.Forward)
            return isFarAway ? walkForward : advanceSet.GetClipForStance(footwork.footing);
        return string.Empty;
    }
}
