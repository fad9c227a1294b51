/*
 * Relays the opponent's combat and movement events to this character after a 0.2-second reaction
 * delay. Offensive actions may be swapped for another action or for None before they are relayed.
 * Start waits until combatant has an opponent, then subscribes to the opponent's event component
 * and to this combatant's; nothing is relayed before that. A streak of counters and power attacks,
 * counterCounter, chooses the odds set from DifficultySettings. The opponent starting a parry
 * phase is forwarded at once as OpensMyParryWindow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OpponentReading : MonoBehaviour {

	public Combatant combatant;
	public EventInfo<CombatActionType> opponentCombatEvent = new EventInfo<CombatActionType>();
	public EventInfo<MoveDirectionType> opponentMovementEvent = new EventInfo<MoveDirectionType>();
	public EventInfo<OpponentAction> opponentActionEvent = new EventInfo<OpponentAction>();
	public EventInfo opponentStartParry = new EventInfo();
	float reactionTime = 0.2f;
	/// <summary>
	/// Counts consecutive counter or power attacks from the opponent. A landed Hit in either
	/// direction, or any other offensive action, resets it.
	/// </summary>
	int counterCounter = 0;

	CombatActionType _lastOpponentCombatEvent = CombatActionType.None;
	MoveDirectionType _lastOpponentMoveEvent = MoveDirectionType.None;
	
	public CombatActionType lastOpponentCombatEvent {
		get {
			return _lastOpponentCombatEvent;
		}
		private set {
			_lastOpponentCombatEvent = value;
		}
	}

	public MoveDirectionType lastOpponentMoveEvent {
		get {
			return _lastOpponentMoveEvent;
		}
		private set {
			_lastOpponentMoveEvent = value;
		}
	}
	
	Footwork _opponentFootwork;

	public int memorySlots = 8;
	public bool canSpeak = false;
	List<CombatActionType> memory;

	public ActionPoints attackActionPoints;
	public ActionPoints blockActionPoints;
	public DifficultySettings difficultySettings;
	
	/// <summary>
	/// The Footwork is looked up on the opponent at first use, so an opponent must already exist.
	/// </summary>
	public Footwork.Footing opponentFooting {
		get {
			if (_opponentFootwork == null) {
				_opponentFootwork = combatant.opponent.GetComponentInChildren<Footwork>();
			}

			return _opponentFootwork.footing;
		}
	}

	IEnumerator Start() {

		while (combatant.opponent == null) {
			yield return null;
		}
		
		CharacterCombatEvents cce = combatant.opponent.GetComponentInChildren<CharacterCombatEvents>();
		cce.combatEvent.Subscribe(OnOpponentCombatEvent);
		cce.movementEvent.Subscribe(OnOpponentMovementEvent);
		cce.startParryPhaseForOpponent.Subscribe(OnOpponentStartAttack);
		cce.counterWindowEvent.Subscribe(OnOpponentCounterWindowEvent);

		CharacterCombatEvents events = combatant.GetComponentInChildren<CharacterCombatEvents>();
		events.receiveHitEvent.Subscribe(OnHitEvent);
		events.dealHitEvent.Subscribe(OnDealHitEvent);

		// Created only after the opponent is found, with memorySlots as its capacity; the trimming
		// in DispatchCombatEvent keeps at most memorySlots entries.
		memory = new List<CombatActionType>(memorySlots);
	}

	void OnHitEvent(CombatHitEvent hitEvent) {
		if (hitEvent.contactType == WeaponContacts.WeaponContactType.Hit) {
			counterCounter = 0;
		}
	}

	void OnDealHitEvent(CombatHitEvent hitEvent) {
		if (hitEvent.contactType == WeaponContacts.WeaponContactType.Hit) {
			counterCounter = 0;
		}
	}

	void OnOpponentStartAttack() {
		opponentActionEvent.Invoke(OpponentAction.OpensMyParryWindow);
	}

	void OnOpponentCombatEvent(CombatActionType combatAction) {
		// Started by name without stopping earlier dispatches, so overlapping events each get
		// their own delayed dispatch.
		StartCoroutine("DispatchCombatEvent", combatAction);
	}
	
	IEnumerator DispatchCombatEvent(CombatActionType combatAction) {
		Timer t = new Timer(reactionTime);
		while(t) {
			yield return null;
		}

		if (FightingInput.IsOffensiveAction(combatAction)) {
			CombatActionType actualCombatAction = combatAction;

			// Example: Counter, PowerAttack, Counter give 1, 2, 3, and a plain AttackHorizontal
			// then sets it to 0 before the odds set is fetched.
			if (FightingInput.IsCounterAction(combatAction) || FightingInput.IsPowerAttack(combatAction)) {
				counterCounter++;
			} else {
				counterCounter = 0;
			}

			combatAction = ProcessOpponentAction(difficultySettings.GetOddsSet(counterCounter), combatAction);

			// Memory records the opponent's real action, not the possibly changed one relayed
			// below. With 8 slots, the ninth entry pushes out the oldest.
			memory.Add(actualCombatAction);
			if (memory.Count > memorySlots) {
				memory.RemoveAt(0);
			}
		}

		// Non-offensive actions are relayed unchanged.
		lastOpponentCombatEvent = combatAction;
		opponentCombatEvent.Invoke(combatAction);
	}

	void OnOpponentMovementEvent(MoveDirectionType movementType) {
		StartCoroutine("DispatchMovementEvent", movementType);
	}

	IEnumerator DispatchMovementEvent(MoveDirectionType movementAction) {
		Timer t = new Timer(reactionTime);
		while(t) {
			yield return null;
		}

		lastOpponentMoveEvent = movementAction;
		opponentMovementEvent.Invoke(movementAction);
	}

	public enum ResponseType {
		Wrong,
		Right
	}

	/// <summary>
	/// Decides what this character believes the opponent did. For a non-player only, there is a
	/// chance of the opponent's parryScore times baseCounterMissChance to return None; for example,
	/// a score of 0.5 and a base of 0.4 give 0.2. A weighted pick from responseOdds gives Right or
	/// Wrong. A non-player may also drop an EvadedCounter. A power attack is either returned
	/// unchanged, with chance chanceToEvadePowerAttack, or forced to Wrong.
	/// </summary>
	CombatActionType ProcessOpponentAction(ResponseOddsManager.ResponseOddsSet oddsSet, CombatActionType actualCombatAction) {
		CombatActionType result = actualCombatAction;

		if (!combatant.isPlayer) {
			ParryCounterWindow parryCounterWindow = combatant.opponent.GetComponentInChildren<ParryCounterWindow>();

			float chanceToMiss = parryCounterWindow.parryScore * oddsSet.baseCounterMissChance;
			if (Random.value < chanceToMiss) {
				// cancel counter
				return CombatActionType.None;
			}
		}

		ResponseType responseType = Arrays.PickRandom(oddsSet.responseOdds, (responseOdds) => { return responseOdds.odds; }).responseType;

		if (!combatant.isPlayer) {

		
			if (actualCombatAction == CombatActionType.EvadedCounter) {
				if (Random.value < oddsSet.chanceToMissEvadedCounter) {
					return CombatActionType.None;
				}
			}

		
			if (FightingInput.IsPowerAttack(actualCombatAction)) {
				float chanceToEvade = oddsSet.chanceToEvadePowerAttack;
				if (Random.value < chanceToEvade) {
					return result;
				} else {
					responseType = ResponseType.Wrong;
				}
			}
		}

		// Right keeps the real action. Wrong turns a horizontal attack into AttackVertical or
		// PowerAttackVertical at even odds, and anything else into None.
		switch (responseType) {
		case ResponseType.Right:
			break;
		case ResponseType.Wrong:
			if (FightingInput.IsHorizontalAttack(actualCombatAction)) {
				float horizontalChance = 0.5f;
				
				return Random.value < horizontalChance ? CombatActionType.AttackVertical : CombatActionType.PowerAttackVertical;
			} else if (FightingInput.IsVerticalAttack(actualCombatAction)) {
				return CombatActionType.None;
			} else {
				return CombatActionType.None;
			}
		}

		return result;
	}

	CombatActionType GuestimateOpponentAction() {
		// Picks a remembered action, or a horizontal or vertical attack at even odds when memory
		// is empty.
		return memory.Count > 0 ? Arrays.PickRandom(memory) : Random.value < 0.5f ? CombatActionType.AttackHorizontal : CombatActionType.AttackVertical;
	}


	void OnOpponentCounterWindowEvent(CounterEvent counterWindowEvent) {
		if (counterWindowEvent == CounterEvent.Used) {
			Say(combatant.opponent.name.ToUpper() + " used his COUNTER WINDOW! That means he now gets a FREE COUNTER, forcing me to DEFEND!");
		}
		
		if (counterWindowEvent == CounterEvent.Lost) {
			Say(combatant.opponent.name.ToUpper() + "'s COUNTER WINDOW is closed! He let the moment slip by... So now I, " + combatant.name.ToUpper() + ", get all my ACTION POINTS refunded!");
		}
	}

	/// <summary>
	/// Messages are logged only when canSpeak is set.
	/// </summary>
	void Say(string msg) {
		if (canSpeak) {
			Debug.Log(combatant.name.ToUpper() + " says: '" + msg);
		}
	}

}
