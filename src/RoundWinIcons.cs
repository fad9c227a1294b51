/*
 * Shows up to two round-win dots per side. The dots are hidden until a round starts, then fade in.
 * Each time a character yields, the dots are filled from GamePhase's win counts one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoundWinIcons : MonoBehaviour {

    GamePhase _gamePhase;
    GamePhase gamePhase {
        get { return _gamePhase ?? (_gamePhase = GameObject.FindWithTag("Managers").GetComponentInChildren<GamePhase>()); }
    }

    CombatantManager _combatantManager;
    CombatantManager combatantManager {
        get {
            return _combatantManager ?? (_combatantManager = Hierarchy.GetComponentWithTag<CombatantManager>("CombatantManager"));
        }
    }

    Combatant blue;
    Combatant red;

    public HUDIcon leftDot1;
    public HUDIcon leftDot2;
    public HUDIcon rightDot1;
    public HUDIcon rightDot2;
    public Texture2D filledDot;

    List<HUDIcon> icons = new List<HUDIcon>();

	// Use this for initialization
	void Awake () {
	    GameEvents.gameStateEvent.Subscribe(OnGameEvent);
	    icons.AddRange(GetComponentsInChildren<HUDIcon>());
	}

    void OnGameEvent(GameEventType gameEvent) {
        if (gameEvent == GameEventType.RoundStart) {
            enabled = true;
            foreach (HUDIcon icon in icons) {
                icon.FadeAlphaTo(1f, 0.5f);
            }
            blue = combatantManager.blue;
            red = combatantManager.red;
        }
        if (gameEvent == GameEventType.CharacterYielded) {
            UpdateDots();
        }
    }

    void FillDotsNow() {
        FillDots();
    }

    void UpdateDots() {
        StopCoroutine("SchmupdateDots");
        // Restarting the named coroutine means several yield events in one frame give a single
        // fill, one frame later.
        StartCoroutine("SchmupdateDots");
    }

    IEnumerator SchmupdateDots() {
        yield return null;
        FillDots();
    }

    /// <summary>
    /// Only fills dots and never clears them. Red uses the right dots, blue the left, and more than
    /// two wins shows the same as two.
    /// </summary>
    void FillDots() {
        int redWins = gamePhase.GetWinsFor(red);
        
        if (redWins > 0) {
            rightDot1.texture = filledDot;
            if (redWins > 1)  {
                rightDot2.texture = filledDot;
            }
        }

        int blueWins = gamePhase.GetWinsFor(blue);
        if (blueWins > 0) {
            leftDot1.texture = filledDot;
            if (blueWins > 1) {
                leftDot2.texture = filledDot;
            }
        }
    }

    /// <summary>
    /// Runs after Awake has collected the icons: hides them and keeps the component disabled until
    /// RoundStart.
    /// </summary>
    void Start() {
        foreach (HUDIcon icon in icons) {
            icon.alpha = 0;
        }
        enabled = false;
    }

}
