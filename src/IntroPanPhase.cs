/*
 * Plays an intro cutscene: the first-round one when GamePhase.rounds is 0, otherwise
 * cutsceneNextRounds. A second coroutine polls interruptKeys every frame to skip it. The normal
 * ending and the skip both remove the phase from CutsceneManager and set completed. MatchBegan
 * fires only on a first-round activation.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The intro phase. Plays a cutscene dependent on the current round.
/// By default, it can be interrupted by any key in the interruptKeys
/// array.
/// </summary>
public class IntroPanPhase : LevelPhase {
    
    public Cutscene cutscene;
    public Cutscene cutsceneNextRounds;
    public KeyCode[] interruptKeys = new KeyCode[] { 
        KeyCode.Space,
        KeyCode.JoystickButton0,
        KeyCode.JoystickButton1
    };
    
    private GamePhase _gamePhase;
    private GamePhase gamePhase {
        get {
            if ( _gamePhase == null )
                _gamePhase = GameObject.FindWithTag("Managers").GetComponentInChildren<GamePhase>();
            return _gamePhase;
        }
    }

    private Cutscene currentCutscene;


    public override void OnActivate () {
        base.OnActivate ();
        if ( gamePhase.rounds == 0 )
            GameEvents.OnGameStateEvent(GameEventType.MatchBegan);
        Fader.FadeIn(1f);
        FaderOnGUI.FadeIn(1f);
        StartCoroutine("DoCutscene");
        StartCoroutine("WaitForSkip");
    }

    public override void Initialize () {
        base.Initialize ();
    }

    IEnumerator WaitForSkip () {
            while(true) {

			// A skip stops the cutscene coroutine by name, forces both faders to full and fades
			// them in over one second, so the scene reappears without a cut.
			if ( _running && KeysDown() ) {
				StopCoroutine("DoCutscene");
				StopCoroutine("Fade");

				Hierarchy.GetComponentWithTag<CutsceneManager> ().RemoveCutscene(this);
				// currentCutscene is set before this can run, because DoCutscene was started first
				// and assigns it before its first yield.
				currentCutscene.StopCutscene();

				Fader.Maxxed();
				FaderOnGUI.Maxxed();

				Fader.FadeIn(1f);
				FaderOnGUI.FadeIn(1f);

				completed = true;
			}

			yield return null;

		}
    }

	/// <summary>
	/// True if any configured key went down this frame; an empty array never skips.
	/// </summary>
	private bool KeysDown () {
		foreach ( KeyCode key  in interruptKeys ) {
			if ( Input.GetKeyDown(key ) ) return true;
		}
		return false;
	}

    IEnumerator DoCutscene () {
        Hierarchy.GetComponentWithTag<CutsceneManager> ().AddCutscene(this);
        if( gamePhase.rounds == 0 )
            currentCutscene = cutscene;
        else
            currentCutscene = cutsceneNextRounds;
        
        yield return currentCutscene.Play();
        Hierarchy.GetComponentWithTag<CutsceneManager> ().RemoveCutscene(this);
        completed = true;
    }
}
