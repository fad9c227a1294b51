/*
 * Sidestep state that enters on a Left or Right walk request, or while AI_Sidestep is still busy,
 * and leaves once that action finishes. On entry it announces the movement and a Sidestep combat
 * event. On each tick it passes the current walk input to AI_Sidestep and, when an opponent
 * exists, aims focus and facing at them.
 */
using UnityEngine;

public class AI_State_Sidestep : AI_BioState {

    private AI_LookAtOpponent _faceOpponentAction;
    private AI_LookAtOpponent faceOpponentAction {
        get { return _faceOpponentAction ?? (_faceOpponentAction = combatant.GetComponentInChildren<AI_LookAtOpponent>()); }
    }

    public TravelInput travelInput;

    public AI_Sidestep walkAction;
    public AI_A_FocusOn focusAction;

    MoveDirectionType currentMovementType = MoveDirectionType.None;

    public override bool IsValid() {

        // Don't get stuck in this state after movement is finished...
        if (isActive && !walkAction.isBusy) return false;

        if (walkAction.isBusy) return true;

        if (travelInput.walkInput == MoveDirectionType.Left || travelInput.walkInput == MoveDirectionType.Right || walkAction.isBusy) return true;

        return false;
    }

    protected override void OnActivate() {
        currentMovementType = travelInput.walkInput;
        // The movement event goes out before the Sidestep combat event, and both go out before
        // base.OnActivate.
        combatEvents.DispatchMovementEvent(currentMovementType);

        combatEvents.DispatchCombatEvent(CombatActionType.Sidestep);

        base.OnActivate();
    }

    protected override void OnDeactivate() {
        walkAction.StopAction();
        base.OnDeactivate();
    }

    public override void Behave() {
        currentMovementType = travelInput.walkInput;

        walkAction.Act(currentMovementType);

        if (combatant.opponent != null) {
            focusAction.LookAt(combatant.opponent.worldPosition);
            faceOpponentAction.FaceOpponent();
        }

        base.Behave();
    }
}
