/*
 * Reactive defence behaviour that records the opponent's latest combat action from
 * OpponentReading's event and, when that action is offensive, answers it through FightingInput or
 * TravelInput. Power attacks are evaded by walking and horizontal attacks are blocked. Vertical
 * attacks are either sidestepped or blocked, by chance. The recorded action is cleared after every
 * Behave, so each recorded attack drives at most one response.
 */
using UnityEngine;

public class AI_B_Defence : AI_State {

    CharacterRoot _characterRoot;
    CharacterRoot characterRoot {
        get { return _characterRoot ?? (_characterRoot = Hierarchy.GetComponentInParents<CharacterRoot>(transform)); }
    }

    OpponentReading _opponentReading;
    OpponentReading opponentReading {
        get { return _opponentReading ?? (_opponentReading = characterRoot.GetComponentInChildren<OpponentReading>()); }
    }

    RangeFinding _rangeFinding;
    RangeFinding rangeFinding {
        get { return _rangeFinding ?? (_rangeFinding = characterRoot.GetComponentInChildren<RangeFinding>()); }
    }

    DifficultySettings _difficultySettings;
    DifficultySettings difficultySettings {
        get { return _difficultySettings ?? (_difficultySettings = characterRoot.GetComponentInChildren<DifficultySettings>()); }
    }

    public FightingInput fightingInput;
    public TravelInput travelInput;

    public ParryCounterWindow parryCounterWindow;

    /// <summary>
    /// Holds the latest opponent action from the event until Behave clears it; it reads None
    /// between attacks.
    /// </summary>
    CombatActionType lastOpponentAction = CombatActionType.None;

    void Start() {
        opponentReading.opponentCombatEvent.Subscribe(OnOpponentCombatEvent);
    }

    void OnOpponentCombatEvent(CombatActionType combatAction) {
        lastOpponentAction = combatAction;
    }

    Combatant _combatant;
    Combatant combatant {
        get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<Combatant>(transform)); }
    }

    /// <summary>
    /// Checks run in order: a dead opponent ends defence, and a wanted, open parry window keeps it
    /// valid. A pending offensive action keeps it valid only when no parry is wanted.
    /// </summary>
    public override bool IsValid() {

        if (combatant.opponent.currentHealth <= 0) return false;

        if (parryCounterWindow.wantsToParry && parryCounterWindow.parryOpen) return true;

        if (FightingInput.IsOffensiveAction(lastOpponentAction)) {
            if (parryCounterWindow.wantsToParry) return false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// When validity came only from the parry window, no attack is pending, so Behave sends no
    /// input and only clears the record.
    /// </summary>
    public override void Behave() {

        //Calculate and respond to player attacks...
        if (FightingInput.IsOffensiveAction(lastOpponentAction)) {

            bool isPowerAttack = FightingInput.IsPowerAttack(lastOpponentAction);

            if (isPowerAttack) { Debug.Log("That was a power attack! EVADE!");

                // Retreat or advance from power attacks...
                MoveDirectionType desiredWalk = opponentReading.opponentFooting == Footwork.Footing.Left ? MoveDirectionType.Retreat : MoveDirectionType.Advance;
                travelInput.SetWalkInput(desiredWalk);

            } else if (FightingInput.IsHorizontalAttack(lastOpponentAction)) {

                fightingInput.SetCombatInput(CombatActionType.Block);

            } else if (FightingInput.IsVerticalAttack(lastOpponentAction)) {

                // Random.value lies in [0, 1], so a chance of 0.3 sidesteps about three vertical
                // attacks in ten.
                bool sideStep = Random.value < difficultySettings.chanceAtSidestepVertical;
                if (sideStep) {
                    MoveDirectionType desiredWalk = opponentReading.opponentFooting == Footwork.Footing.Left ? MoveDirectionType.Retreat : MoveDirectionType.Advance;
                    travelInput.SetWalkInput(desiredWalk);
                } else {
                    fightingInput.SetCombatInput(CombatActionType.Block);
                }
            }
        }

        lastOpponentAction = CombatActionType.None; // IMPORTANT to clear previous attacks that challenge validators...

        base.Behave();
    }
}
