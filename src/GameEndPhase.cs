/*
 * On activation fires MatchEnded, waits for a one-second fade-out and then loads the
 * "ResultScreen" scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The game ending phase.
/// </summary>
public class GameEndPhase : LevelPhase {

	public override void OnActivate () {
		GameEvents.OnGameStateEvent(GameEventType.MatchEnded);

		StartCoroutine("DoDaFadeOut");
	}

	IEnumerator DoDaFadeOut() {
		yield return Fader.FadeOut(1f);
		Application.LoadLevel("ResultScreen");
	}

}
