/*
 * Covers a whole match, counting wins per combatant and the rounds played. It is driven by
 * game-state and combatant-win events, subscribed in Initialize and removed in OnDestroy. The
 * Initialize event builds the win table for the current blue and red combatants. CharacterKneeled
 * shows a popup, and CharacterYielded either resets both fighters for another round or marks the
 * phase completed once a side has two wins. OnCombatantWins must arrive before CharacterKneeled,
 * since the popup reads lastWinner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Phase of the level loop which lasts from Fight Start to a match end (usually after best of three).
/// Active during a whole bout.
/// </summary>
public class GamePhase : LevelPhase {

	public MessageFloaters floater;
	public MessageFloaters victoryFloater;
	private Dictionary<Combatant,int> combatantWins;
	public int rounds;

	private CombatantManager _combatantManager;
	private CombatantManager combatantManager {
		get{
			if(_combatantManager == null)
				_combatantManager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();
			return _combatantManager;
		}
	}

	Combatant blue;
	Combatant red;
	Combatant lastWinner;

	private Translator translator;

	/// <summary>
	/// True once either side reaches 2 wins. It reads the table filled by the Initialize event, and
	/// a combatant missing from that table throws.
	/// </summary>
	private bool hasBestOfThree {
		get {
			return combatantWins[combatantManager.blue] >= 2 
				|| combatantWins[combatantManager.red] >= 2;
		}
	}

	public int GetWinsFor(Combatant combatant) {
		return combatantWins[combatant];
	}


	public override void Initialize () {
		base.Initialize ();
		translator = Localization.GetTranslator();
		GameEvents.gameStateEvent.Subscribe(OnGameEvent);
		GameEvents.onCombatantWins.Subscribe(OnCombatantWins);
	}

	void OnDestroy() {
		GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
		GameEvents.onCombatantWins.Unsubscribe(OnCombatantWins);
	}

	private void OnGameEvent(GameEventType eventType) {

		// The current combatants are re-read on every event, so DoReset later acts on whoever is
		// in the manager now.
		blue = combatantManager.blue;
		red = combatantManager.red;

		switch ( eventType ) {
		case GameEventType.Initialize:
			combatantWins = new Dictionary<Combatant, int>();
			combatantWins.Add( blue , 0 );
			combatantWins.Add ( red , 0 );
			break;

		case GameEventType.CharacterKneeled:
			VictoryPopup();
			break;

		case GameEventType.CharacterYielded:
			if ( !hasBestOfThree ) {
				ResetCharacters();
			}
			else {
				completed = true;
			}
			break;

		}
	}

	void VictoryPopup() {
		
		Combatant loser = lastWinner.opponent;

		CharacterInfo info = loser.GetComponentInChildren<CharacterInfo>();
		string name = translator.Translate(info.name);

		// By default the text names the loser, who is lastWinner's opponent. Once a side has two
		// wins, it is replaced by "youwin" or "youlose" depending on whether the winner is the
		// player.
		string text = translator.TranslateReplace("characteryields", new string[]{name});

		if ( hasBestOfThree ) {
			text = lastWinner.isPlayer ? translator.Translate("youwin") : translator.Translate("youlose");
		}
		
		floater.ShowMessage( text , 3f );
	}

	private void OnCombatantWins(Combatant winner) {
		lastWinner = winner;
        // A winner not added by the Initialize event is not in the table and throws on increment.
        combatantWins[winner]++;
	}


	public override void OnActivate () {
		base.OnActivate();
		// Counts activations. After the first bout, rounds is 1, so the next countdown shows round
		// 2.
		rounds++;
	}



	void ResetCharacters () {
		StartCoroutine("DoReset");
	}

	IEnumerator DoReset () {

		CutsceneManager.inst.AddCutscene(this);

		// The reset runs while the fader is held at full, so the fighters' repositioning happens
		// off-screen.
		yield return Fader.FadeOut(0.5f);
		Fader.Maxxed();

		yield return null;

		// With RequireReceiver, Unity logs an error if no component on either fighter handles
		// ResetForRematch.
		blue.gameObject.BroadcastMessage("ResetForRematch", SendMessageOptions.RequireReceiver);
		red.gameObject.BroadcastMessage("ResetForRematch", SendMessageOptions.RequireReceiver);
		combatantManager.ResetPositionsForRematch();

		failed = true;
		yield return null;

		CutsceneManager.inst.RemoveCutscene(this);
	}

}
