/*
 * Tracks this character's parry window and the counter window that follows a received Parry or
 * Evade contact. When the opponent starts an attack, the parry window opens after a short delay
 * unless this character has begun its own attack; UseParryWindow records when the parry was made.
 * The counter window stays open for counterWindowDuration seconds and is then lost, unless
 * UseCounterWindow or CloseCounterWindow ends it first. counterCounter counts used counters, and
 * parryScore rates the parry's timing; the opponent's OpponentReading reads that score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParryCounterWindow : MonoBehaviour {

	Combatant _combatant;

	public Combatant combatant {
		get {
			return _combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
		}
	}

	CharacterCombatEvents _combatEvents;
	
	CharacterCombatEvents combatEvents {
		get {
			return _combatEvents = _combatEvents ?? combatant.GetComponentInChildren<CharacterCombatEvents>();
		}
	}

	OpponentReading _opponentReading;
	
	OpponentReading opponentReading {
		get {
			return _opponentReading = _opponentReading ?? combatant.GetComponentInChildren<OpponentReading>();
		}
	}

	DifficultySettings _difficultySettings;
	
	DifficultySettings difficultySettings {
		get {
			return _difficultySettings = _difficultySettings ?? combatant.GetComponentInChildren<DifficultySettings>();
		}
	}



	float parryStartTime;
	float parryWindowOpenTime;

	public bool parryOpen {
		get; private set;
	}

	public bool wantsToParry {
		get; private set;
	}

	public bool deliberatelyParried {
		get; private set;
	}


	public bool counterOpen {
		get; private set;
	}
	
	public bool wantsToCounter {
		get; private set;
	}

	public ActionPoints blockActionPoints;
	public ActionPoints attackActionPoints;

	public float counterWindowDuration = 0.35f;

	public int counterCounter {
		get; private set;
	}

	public float parryScore {
		get; private set;
	}

	void Start() {
		opponentReading.opponentActionEvent.Subscribe(OnOpponentActionEvent);
		opponentReading.opponentCombatEvent.Subscribe(OnOpponentCombatEvent);
		combatEvents.combatEvent.Subscribe(OnCombatEvent);
		
		combatEvents.receiveHitEvent.Subscribe(OnReceivedHit);
		combatEvents.dealHitEvent.Subscribe(OnDealtHit);
	}

	void OpenOpponentParryWindow() {
		combatEvents.DispatchParryWindowEvent();
	}

	/// <summary>
	/// Set when this character starts an offensive action and cleared on any hit dealt or received.
	/// While it is set, a pending parry window does not open.
	/// </summary>
	bool inAttackFirstStage = false;
	void OnCombatEvent(CombatActionType combatAction) {
		if (FightingInput.IsOffensiveAction(combatAction)) {
			inAttackFirstStage = true;
		}
	}

	void OnOpponentActionEvent(OpponentAction action) {
		if (action == OpponentAction.OpensMyParryWindow) {
			OpenParryWindow();
		}
	}

	void OnOpponentCombatEvent(CombatActionType actionType) {
		if (FightingInput.IsOffensiveAction(actionType)) {
			

			// For example, a chanceAtCounter of 0.3 gives a 30% chance to mark this parry as
			// wanted and deliberate. Otherwise only the deliberate flag is cleared, and
			// wantsToParry keeps its value.
			float chanceToCounter =
				difficultySettings.GetOddsSet(counterCounter).chanceAtCounter;
				if (Random.value < chanceToCounter) {
					wantsToParry = true;
					deliberatelyParried = true;
				} else {
					deliberatelyParried = false;
				}
		}
	}

	void OnDealtHit(CombatHitEvent hitEvent) {
		inAttackFirstStage = false;
		RefundAttackPointsWhenSuccessfulAttack(hitEvent);
		if (hitEvent.contactType != WeaponContacts.WeaponContactType.Parry) {
			// Deferred by one frame, so handlers reacting to this same hit still see the old
			// count.
			StartCoroutine("ResetCounterCounter");
		}
	}

	IEnumerator ResetCounterCounter() {
		yield return null;
		counterCounter = 0;
	}

	void OnReceivedHit(CombatHitEvent hitEvent) {

		if (hitEvent.contactType != WeaponContacts.WeaponContactType.Parry &&
		    hitEvent.contactType != WeaponContacts.WeaponContactType.Evade) {
			// Parry and Evade contacts keep the streak, and any other contact resets it at once.
			counterCounter = 0;
		}


		if (parryOpen) {
			CloseParryWindow();
		}

		inAttackFirstStage = false;

		if (hitEvent.contactType == WeaponContacts.WeaponContactType.Parry ||
			hitEvent.contactType == WeaponContacts.WeaponContactType.Evade) {
			OpenCounterWindow();
		}

		
		CalculateParryScore(hitEvent);


		// Block points are refunded on every received contact, whatever its type.
		blockActionPoints.Refund();
	}

	void CalculateParryScore(CombatHitEvent hitEvent) {

		if (hitEvent.contactType == WeaponContacts.WeaponContactType.Parry ||
		    hitEvent.contactType == WeaponContacts.WeaponContactType.Evade) {

			float now = Time.timeSinceLevelLoad;

			float parryDuration =  now - parryStartTime;
			float parryWindowDuration = now - parryWindowOpenTime;

			// Both durations end now, so the score is the share of the time from window opening to
			// contact that passed before the parry. A window opened at 10.0, a parry at 10.3 and
			// contact at 10.4 give 1 - 0.1/0.4 = 0.75, so a parry closer to the contact scores
			// higher.
			float score = 1f - (parryDuration/parryWindowDuration);

			parryScore = score;
		} else {
			parryScore = 0f;
		}
	}

	void RefundAttackPointsWhenSuccessfulAttack(CombatHitEvent hitEvent) {
		if (hitEvent.contactType == WeaponContacts.WeaponContactType.Hit ||
		    hitEvent.contactType == WeaponContacts.WeaponContactType.Block) {
			// Restarted on each dealt Hit or Block, so attack points are refunded 0.1 seconds
			// after the latest one.
			StopCoroutine("WaitAndRefund");
			StartCoroutine("WaitAndRefund");

		}
	}

	IEnumerator WaitAndRefund() {
		Timer t = new Timer(0.1f);
		while(t) {
			yield return null;
		}

		attackActionPoints.Refund();
	}

	public void OpenParryWindow() {
		StopCoroutine("DoOpenParryWindow");
		StartCoroutine("DoOpenParryWindow");

	}

	public IEnumerator DoOpenParryWindow() {
		// After a 0.01-second wait, the window stays closed if this character has meanwhile begun
		// an attack.
		yield return new WaitForSeconds(0.01f);
		if (inAttackFirstStage) {
			yield break;
		}

		parryOpen = true;
		parryWindowOpenTime = Time.timeSinceLevelLoad;
		combatEvents.OnParryWindowEvent(CounterEvent.Opened);
	
		Say("My opponent, " + combatant.opponent.name.ToUpper() + ", has started an attack. If I make my defence NOW, I'll get a chance to make a nice counter.");

		blockActionPoints.Refund();
	}

	public void UseParryWindow() {
		CloseParryWindow();
		// This time is paired with parryWindowOpenTime in CalculateParryScore, so the window must
		// have opened first.
		parryStartTime = Time.timeSinceLevelLoad;
		combatEvents.OnParryWindowEvent(CounterEvent.Used);
		wantsToParry = false;
		Say("I've pressed the BLOCK button at the right moment! That means I get an opportunity for a COUNTER later on!");
	}

	void CloseParryWindow() {
		parryOpen = false;
		wantsToParry = false;
	}

	void OpenCounterWindow() {
		// Closing first stops any running KeepOpen, so a new counter window always gets the full
		// counterWindowDuration.
		CloseCounterWindow();
		counterOpen = true;
		StartCoroutine("KeepOpen");
		combatEvents.OnCounterWindowEvent(CounterEvent.Opened);
		
		// Only a deliberate parry leaves wantsToCounter true after the close above, and the
		// deliberate flag is used up here.
		if (deliberatelyParried) {
			wantsToCounter = true;
			deliberatelyParried = false;
		} else if (!combatant.isPlayer) {
			wantsToCounter = false;
		}
	}

	public void LoseCounterWindow() {
		CloseCounterWindow();
		Say("I let the moment slip... " + combatant.opponent.name.ToUpper() + " now gets a refund! I'll have to be cautious, because he may ATTACK ME AGAIN!");

		combatEvents.OnCounterWindowEvent(CounterEvent.Lost);
		// Losing the window ends the counter streak and zeroes parryScore.
		counterCounter = 0;
		parryScore = 0f;
	}



	public void UseCounterWindow() {
		CloseCounterWindow();
		Say("I've seized the opportunity for a Counter! Feel the wrath of my COUNTER ATTACK, " + combatant.opponent.name.ToUpper() +  "!");
		combatEvents.OnCounterWindowEvent(CounterEvent.Used);
		counterCounter ++;
	}

	public void CloseCounterWindow() {
		counterOpen = false;
		wantsToCounter = false;
		
		StopCoroutine("KeepOpen");
	}

	IEnumerator KeepOpen() {
		Timer t = new Timer(counterWindowDuration);

		while(t) {
			yield return null;
		}

		// This is reached only if the window was not used or closed within the duration.
		LoseCounterWindow();
	}

	void Say(string msg) {
	}



}
