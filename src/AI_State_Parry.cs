using UnityEngine;

/// <summary>
/// Parry state; it is entered only while the counter window's parry window is open and block input
/// is held.
/// </summary>
public class AI_State_Parry : AI_BioState {

    public ActionPoints blockActionPoints;

    public OpponentReading opponentReading;
    public FightingInput fightingInput;
    public TravelInput travelInput;

    public AI_Attack attackAction;
    public AI_Parry parryAction;
    public AI_A_FocusOn focusAction;

    public ParryCounterWindow parryCounterWindow;

    private CombatActionType currentCombatType = CombatActionType.None;

    public override bool IsValid() {

        // Stop blocking if opponent attacks and we dont have enough action points to block...
        if (attackAction.isBusy && !blockActionPoints.CanAfford(CombatActionType.Block)) return false;

        if (isActive) {

            if (!parryAction.isBusy) return false;

            // If the counter window is open and we want to attack, drop the parry...
            if (parryCounterWindow.counterOpen && FightingInput.IsOffensiveAction(fightingInput.combatInput)) return false;
        }

        // Initial Activation Sequence:
        if (fightingInput.combatInput == CombatActionType.Block) {

            if (!isActive) {
                // Without an open parry window, block input alone never starts this state.
                if (!parryCounterWindow.parryOpen) return false;

                Debug.Log("Yay, the parry window is open! Do a parry man!");

                return true;
            }

            // Once active, holding block keeps the state alive even after the parry window closes.
            return true;

        }

        if (parryAction.isBusy) {

            // Interrupt if player flinched and we're able to block...
            if (blockActionPoints.CanAfford(CombatActionType.Block) && TravelInput.IsLateralMove(travelInput.walkInput)) return false;

            return true;

        }

        return false;
    }

    protected override void OnActivate() {
        base.OnActivate();

        currentCombatType = fightingInput.combatInput;
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();

        parryAction.StopAction();
    }

    public override void Behave() {
        currentCombatType = fightingInput.combatInput;

        parryAction.Act(currentCombatType);

        focusAction.LookAt(combatant.opponent.worldPosition);

        base.Behave();
    }
}
