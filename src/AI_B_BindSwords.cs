/*
 * Behaviour for the binding game, valid only while the BindingGame under the Managers-tagged
 * object is in progress. Once activated, a coroutine repeatedly waits a random delay drawn from
 * the difficulty settings and then raises AttackHorizontal for a single frame. Behave forwards
 * whatever action is currently raised to FightingInput on every tick.
 */
using System.Collections;
using UnityEngine;

public class AI_B_BindSwords : AI_State {

	CharacterRoot _characterRoot;
    CharacterRoot characterRoot {
        get { return _characterRoot ?? (_characterRoot = Hierarchy.GetComponentInParents<CharacterRoot>(transform)); }
    }

    Combatant _combatant;
    Combatant combatant {
        get { return _combatant ?? (_combatant = characterRoot.GetComponentInChildren<Combatant>()); }
    }

    public FightingInput fightingInput;

    BindingGame _bindingGame;
    BindingGame bindingGame {
        get { if (_bindingGame == null) _bindingGame = GameObject.FindWithTag("Managers").GetComponentInChildren<BindingGame>(); return _bindingGame; }
    }

    CombatActionType desiredCombatAction = CombatActionType.None;

    DifficultySettings _difficultySettings;
    DifficultySettings difficultySettings {
        get { return _difficultySettings ?? (_difficultySettings = characterRoot.GetComponentInChildren<DifficultySettings>()); }
    }

    public override bool IsValid() {

        if (bindingGame.inProgress) return true;

        if (combatant.opponent.currentHealth <= 0) return false;

        return false;
    }

    protected override void OnActivate() {
        StartCoroutine("PushBack");
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        StopCoroutine("PushBack");
        // Cleared so that a tap still raised when the coroutine stopped is not forwarded after the
        // next activation.
        desiredCombatAction = CombatActionType.None;
    }

    /// <summary>
    /// Each pass sets AttackHorizontal, yields one frame and then resets to None, so each pass
    /// raises the attack for one frame.
    /// </summary>
    IEnumerator PushBack() {

        while (true) {

            var delay = Random.Range(difficultySettings.minimumBindTapSpeed, difficultySettings.maximumBindTapSpeed);

            // Opponent/CPU recovers faster from a bind...
            if (!combatant.opponent.isPlayer) {
                // Blue keeps the drawn delay, while any other colour stretches it by half: a drawn
                // 0.4 s becomes 0.6 s.
                delay *= combatant.colour == Combatant.Colour.Blue ? 1f : 1.5f;
            }

            yield return new WaitForSeconds(delay);

            desiredCombatAction = CombatActionType.AttackHorizontal;

            yield return null;

            desiredCombatAction = CombatActionType.None;
        }

    }

    public override void Behave() {
        fightingInput.SetCombatInput(desiredCombatAction);

        base.Behave();
    }
}
