/*
 * Walk state for advancing and retreating. It stays invalid until a FightStarted game event
 * arrives. After that it enters on an Advance or Retreat walk request, or while AI_AdvanceRetreat
 * is busy, and leaves once that action finishes. On each tick it passes the current walk input to
 * the walk action and aims focus and facing at the opponent when one exists.
 */
using UnityEngine;

public class AI_State_Walk : AI_BioState {

    private AI_LookAtOpponent _faceOpponentAction;
    private AI_LookAtOpponent faceOpponentAction {
        get { return _faceOpponentAction ?? (_faceOpponentAction = combatant.GetComponentInChildren<AI_LookAtOpponent>()); }
    }

    public TravelInput travelInput;

    public AI_AdvanceRetreat walkAction;
    public AI_A_FocusOn focusAction;

    MoveDirectionType currentMovementType = MoveDirectionType.None;

    /// <summary>
    /// Set on FightStarted; nothing in this class clears it again.
    /// </summary>
    private bool gameStarted = false;

    void Awake() {
        GameEvents.gameStateEvent.Subscribe(OnGameEvent);
    }

    /// <summary>
    /// Unsubscribing matches the Awake subscription, so the static event keeps no handler for a
    /// destroyed component.
    /// </summary>
    void OnDestroy() {
        GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
    }

    void OnGameEvent(GameEventType eventType) {
        if (eventType == GameEventType.FightStarted) gameStarted = true;
    }

    public override bool IsValid() {

        if (!gameStarted) return false;

        // Don't get stuck in this state after movement is finished...
        if (isActive && !walkAction.isBusy) return false;

        if (travelInput.walkInput == MoveDirectionType.Advance || travelInput.walkInput == MoveDirectionType.Retreat || walkAction.isBusy) return true;

        return false;
    }

    protected override void OnActivate() {
        currentMovementType = travelInput.walkInput;
        // Announces None as the combat action before announcing the movement.
        combatEvents.DispatchCombatEvent(CombatActionType.None);
        combatEvents.DispatchMovementEvent(currentMovementType);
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
