/*
 * Attack state that forwards the current FightingInput command to AI_Attack on each tick. It keeps
 * the focus on the opponent for half a second after activation and after every attack reset.
 * IsValid decides when to enter, hold or give way to blocking and sidestepping, based on action
 * points, the attack action's busy and reset flags, and the opponent's condition.
 */
using System.Collections;
using UnityEngine;

public class AI_State_Offence : AI_BioState {

    private AI_LookAtOpponent _faceOpponentAction;
    private AI_LookAtOpponent faceOpponentAction {
        get { return _faceOpponentAction ?? (_faceOpponentAction = combatant.GetComponentInChildren<AI_LookAtOpponent>()); }
    }

    public ActionPoints attackActionPoints;
    public ActionPoints blockActionPoints;

    public FightingInput fightingInput;
    public TravelInput travelInput;

    public AI_Attack attackAction;
    public AI_Parry blockAction;
    public AI_A_FocusOn focusAction;

    private CombatActionType currentCombatType = CombatActionType.None;

    public override bool IsValid() {

        // Eg. "Aargh, parry failed - pull back and block!"
        if (blockAction.isBusy && !attackActionPoints.CanAfford(CombatActionType.AttackVertical) && !attackActionPoints.CanAfford(CombatActionType.AttackHorizontal)) return false;

        // Once active, the state ends as soon as the attack action stops being busy.
        if (isActive && !attackAction.isBusy) return false;

        if (attackInputDown) {
            // A new press enters when the attack is idle or has been reset, which lets a follow-up
            // attack trigger again mid-swing.
            if (!attackAction.isBusy || attackAction.isBusy && attackAction.wasReset) {

                // "Opponent is already downed/dead - stop attacking!"
                if (combatant.opponent.currentCombatAction == CombatActionType.KnockDown || combatant.opponent.healthStatus.isDead) return false;

                return true;
            }
        }

        if (attackAction.isBusy) {

            if (blockActionPoints.CanAfford(CombatActionType.Block)) {
                // A lateral walk request while a block is affordable hands control away
                // mid-attack; otherwise a busy attack keeps this state.
                if (travelInput.walkInput == MoveDirectionType.Left || travelInput.walkInput == MoveDirectionType.Right) return false;
            }

            return true;

        }

        return false;
    }

    bool attackInputDown {
        get { return FightingInput.IsOffensiveAction(fightingInput.combatInput);}
    }

    protected override void OnActivate() {
        base.OnActivate();

        currentCombatType = fightingInput.combatInput;

        DoRetarget();
    }

    void DoRetarget() {
        // Stopping first keeps a single Retarget loop running and restarts its half-second window.
        StopCoroutine("Retarget");
        StartCoroutine("Retarget");
    }

    protected override void OnDeactivate() {
        attackAction.StopAction();
        StopCoroutine("Retarget");
        base.OnDeactivate();
    }

    public override void Behave() {
        currentCombatType = fightingInput.combatInput;
        attackAction.Act(currentCombatType);

        if (combatant.opponent != null) {

            if (attackAction.wasReset) {
                DoRetarget();
            }

        }

        base.Behave();
    }

    IEnumerator Retarget() {

        var t = new Timer(0.5f);
        while (t) {

            focusAction.LookAt(combatant.opponent.worldPosition);

            yield return null;
        }
    }

}
