/*
 * Runs the pre-fight countdown as a registered cutscene. It fires the start-of-game events, fades
 * in and pans the camera from the start offsets to its configured ones. It then shows a round or
 * get-ready message, then "fight", and finally fires the fight-start events and marks itself
 * completed. The round number comes from GamePhase.rounds, found under the object tagged
 * "Managers". Initialize must run before the countdown reaches its message, because the translator
 * is set there.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The opening countdown phase. Shows a message on the floaters
/// relevant to the current round.
/// </summary>
public class CountDownPhase : LevelPhase{
	
	public CameraFocusOnFighters gameCam;
	public MessageFloaters floater;
	public Vector3 startOffset;
	public Vector3 startLookOffset;

	public float panTime = 2f;

	private GamePhase _gamePhase;
	/// <summary>
	/// Looked up on first use and cached; an unfound component is searched for again on each later
	/// access.
	/// </summary>
	private GamePhase gamePhase {
		get{
			if(_gamePhase == null)
				_gamePhase = GameObject.FindWithTag("Managers").GetComponentInChildren<GamePhase>();
			return _gamePhase;
		}
	}

	private Translator translator;


	public override void OnActivate () {
		base.OnActivate ();
		StartCoroutine(CountDown());
	}

	public override void Initialize () {
		base.Initialize ();
		translator = Localization.GetTranslator();
	}

	IEnumerator CountDown() {
		Hierarchy.GetComponentWithTag<CutsceneManager> ().AddCutscene(this);
		GameEvents.OnGameStateEvent(GameEventType.ReadyToStart);
		GameEvents.OnGameStateEvent(GameEventType.GameStart);
		GameEvents.OnGameStateEvent(GameEventType.RoundStart);

		//for stuff to get in place
		yield return new WaitForSeconds(0.2f);
		
		Fader.FadeIn(0.5f);
		FaderOnGUI.FadeIn(0.5f);


		StartCoroutine(ShiftCam());

		yield return new WaitForSeconds(0.5f);

		int rounds = gamePhase.rounds;
		// The first round shows "getready". Later rounds show the translated word plus rounds + 1,
		// so rounds = 1 gives "<round> 2".
		if(rounds == 0) {
			floater.ShowMessage("getready",1.5f);
		}
		else {
			string message = translator.Translate("round");
			message += " " + (rounds + 1);
			floater.ShowMessage(message,1.5f);
		}
		yield return new WaitForSeconds(2f);
		
		floater.ShowMessage("fight", 1f);
		
		Hierarchy.GetComponentWithTag<CutsceneManager> ().RemoveCutscene(this);
		GameEvents.OnGameStateEvent(GameEventType.FightStarted);
		GameEvents.OnGameStateEvent(GameEventType.FightBegins);
		GameEvents.OnGameStateEvent(GameEventType.GameStarted);

		completed = true;
	}

	/// <summary>
	/// The camera's current offsets are taken as the pan's targets before they are overwritten. The
	/// loop then lerps from the start offsets toward them over panTime.
	/// </summary>
	IEnumerator ShiftCam() {
		Vector3 off = gameCam.offset;
		Vector3 lookOff = gameCam.lookOffset;

		Timer t = new Timer(panTime);

		while(t) {
			gameCam.offset = Vector3.Lerp(startOffset,off,t.progress);
			gameCam.lookOffset = Vector3.Lerp(startLookOffset,lookOff,t.progress);

			yield return null;
		}

		// Snaps exactly to the targets, because the last frame inside the loop may have used a
		// progress below 1.
		gameCam.offset = off;
		gameCam.lookOffset = lookOff;
	}

}
