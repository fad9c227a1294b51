/*
 * Turns combat input into a one-frame action plus per-action key-down flags, and offers static
 * checks that sort CombatActionType values into offensive, defensive, counter, power and direction
 * groups. SetCombatInput is the entry point. It drops offensive input while the offence state is
 * disabled, defensive input while the block state is disabled, and any input during a cutscene.
 * Accepted input is stored in combatInput, which a coroutine sets back to None one frame later. A
 * changed input also raises its key-down flag, which is cleared again the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class FightingInput : MonoBehaviour {

	CombatActionType _combatInput = CombatActionType.None;

	public CombatActionType combatInput {
		get {
			return _combatInput;
		}
		private set {
			_combatInput = value;
		}
	}

	/// <summary>
	/// Only the three keys added in Awake are tracked, so every other action reads as not down.
	/// </summary>
	Dictionary<CombatActionType, bool> inputsDown = new Dictionary<CombatActionType, bool>();

	public bool GetKeyDown(CombatActionType combatActionType) {
		if (inputsDown.ContainsKey(combatActionType)) {
			return inputsDown[combatActionType];
		}

		return false;
	}

	AI_State_Offence _offenceState;

	AI_State_Offence offenceState {
		get {
			return _offenceState = _offenceState ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<AI_State_Offence>();
		}
	}

	AI_State_Block _defenceState;
	
	AI_State_Block defenceState {
		get {
			return _defenceState = _defenceState ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<AI_State_Block>();
		}
	}


	void Awake() {
		inputsDown = new Dictionary<CombatActionType, bool>();
		inputsDown.Add(CombatActionType.AttackHorizontal, false);
		inputsDown.Add(CombatActionType.AttackVertical, false);
		inputsDown.Add(CombatActionType.Block, false);
	}

	Combatant _combatant;
	Combatant combatant {
		get {
			return _combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
		}
	}




	public void SetCombatInput(CombatActionType input) {

		if (IsOffensiveAction(input) && !offenceState.enabled) {
			return; // block overrides attacks
		}

		if (IsDefensiveAction(input) && !defenceState.enabled) {
			return; // attacks override blocks
		}

		if (CutsceneManager.inCutscene) {
			return;
		}

		// This must run before combatInput is overwritten, because SetKeydowns compares the new
		// input against the previous one.
		SetKeydowns(input);
		
		combatInput = input;
		// Restarting the reset coroutine keeps combatInput set while the same input arrives every
		// frame; it becomes None one frame after the last call.
		StopCoroutine("WaitAndReset");
		StartCoroutine("WaitAndReset");
	}

	

	void SetKeydowns(CombatActionType input) {

		// Only a change to a non-None input counts as a press: sending AttackVertical twice in a
		// row raises its flag once.
		if (input != combatInput && input != CombatActionType.None) {

			if (inputsDown.ContainsKey(input)) {
				inputsDown[input] = true;
			}

			// Restarting the coroutine means all flags are cleared one frame after the latest
			// press.
			StopCoroutine("DoDrol");
			StartCoroutine("DoDrol");
		}
	}

	IEnumerator DoDrol() {
		yield return null;
		inputsDown[CombatActionType.AttackHorizontal] = false;
		inputsDown[CombatActionType.AttackVertical] = false;
		inputsDown[CombatActionType.Block] = false;
	}

	IEnumerator WaitAndReset() {
		yield return null;
		combatInput = CombatActionType.None;
	}

	public static bool IsOffensiveAction(CombatActionType actionType) {
		return actionType == CombatActionType.AttackHorizontal ||
			actionType == CombatActionType.AttackVertical ||
				actionType == CombatActionType.CounterHorizontal ||
				actionType == CombatActionType.CounterVertical ||
				actionType == CombatActionType.PowerAttackHorizontal ||
				actionType == CombatActionType.PowerAttackVertical ||
				actionType == CombatActionType.EvadedCounter;
	}

	public static bool IsDefensiveAction(CombatActionType actionType) {
		// This covers Block, Parry, Evade and Sidestep.
		return IsBlockingAction(actionType) || IsEvasiveAction(actionType);
	}



	public static bool IsBlockingAction(CombatActionType actionType) {
		return actionType == CombatActionType.Block || actionType == CombatActionType.Parry;
	}

	public static bool IsEvasiveAction(CombatActionType actionType) {
		return actionType == CombatActionType.Evade || actionType == CombatActionType.Sidestep;
	}

	public static bool IsCounterAction(CombatActionType actionType) {
		return actionType == CombatActionType.CounterHorizontal ||
			actionType == CombatActionType.CounterVertical || actionType == CombatActionType.EvadedCounter;
	}

	public static bool IsParryAction(CombatActionType actionType) {
		// Evade counts as a parry here, even though IsBlockingAction leaves it out.
		return actionType == CombatActionType.Parry || actionType == CombatActionType.Evade;
	}

	public static bool IsHorizontalAttack(CombatActionType actionType) {
		return actionType == CombatActionType.AttackHorizontal ||
			actionType == CombatActionType.CounterHorizontal || actionType == CombatActionType.EvadedCounter;
	}

	public static bool IsVerticalAttack(CombatActionType actionType) {
		// PowerAttackHorizontal is in this vertical group and in no horizontal one, while
		// EvadedCounter is only in the horizontal group.
		return actionType == CombatActionType.AttackVertical || actionType == CombatActionType.PowerAttackVertical ||
			actionType == CombatActionType.PowerAttackHorizontal || actionType == CombatActionType.CounterVertical;
	}

	public static bool IsPowerAttack(CombatActionType actionType) {
		return actionType == CombatActionType.PowerAttackHorizontal ||
			actionType == CombatActionType.PowerAttackVertical;
	}


}
