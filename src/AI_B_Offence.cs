/*
 * Attack behaviour that is valid only at close range, against an opponent who has health left and
 * is not in KnockDown. It is valid when a counter is wanted and a short wait after the opponent's
 * last block has run out, or when TemporaryButtonBash holds a desired action. Behave turns this
 * into a FightingInput command on each tick, preferring a random counter attack over the bashed
 * action.
 */
using UnityEngine;

public class AI_B_Offence : AI_State {

    CharacterRoot _characterRoot;
    CharacterRoot characterRoot {
        get { return _characterRoot ?? (_characterRoot = Hierarchy.GetComponentInParents<CharacterRoot>(transform)); }
    }

    Combatant _combatant;
    Combatant combatant {
        get { return _combatant ?? (_combatant = characterRoot.GetComponentInChildren<Combatant>()); }
    }

    OpponentReading _opponentReading;
    OpponentReading opponentReading {
        get { return _opponentReading ?? (_opponentReading = characterRoot.GetComponentInChildren<OpponentReading>()); }
    }

    RangeFinding _rangeFinding;
    RangeFinding rangeFinding {
        get { return _rangeFinding ?? (_rangeFinding = characterRoot.GetComponentInChildren<RangeFinding>()); }
    }

    public FightingInput fightingInput;
    public TemporaryButtonBash buttonBash;

    public ParryCounterWindow parryCounterWindow;

    Timer counterTimeout;

    void Start() {
        opponentReading.opponentActionEvent.Subscribe(OnOpponentActionEvent);
    }

    void OnOpponentActionEvent(OpponentAction action) {
        if (action == OpponentAction.Blocks) {
            // Each Blocks event restarts the wait with a fresh random length from 0.05 to 0.25
            // seconds: a block at time 0 with 0.15 drawn allows a counter from 0.15 s.
            counterTimeout = new Timer(Random.Range(0.05f, 0.25f));
        }
    }

    public override bool IsValid() {

        if (combatant.opponent.currentHealth <= 0) return false;

        if (combatant.opponent.currentCombatAction == CombatActionType.KnockDown) return false;

        // Wait within range before reading parry logic...
        if (rangeFinding.rangeStatus == RangeStatus.TooFar || rangeFinding.rangeStatus == RangeStatus.Safe) return false;

        // counterTimeout is set only by a Blocks event; until the opponent has blocked once it
        // reads as expired.
        if (parryCounterWindow.wantsToCounter && counterTimeout.expired) return true;

        if (buttonBash.desiredActionType != CombatActionType.None) return true;

        return false;
    }

    public override void Behave() {
        // This branch does not look at counterTimeout, so it also fires when the state was entered
        // through the button-bash test.
        if (parryCounterWindow.wantsToCounter) {
            fightingInput.SetCombatInput(buttonBash.GetRandomAttack());
        } else if (buttonBash.desiredActionType != CombatActionType.None) {
            fightingInput.SetCombatInput(buttonBash.desiredActionType);
        }

        base.Behave();
    }
}
