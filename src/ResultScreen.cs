/*
 * Draws the end-of-match screen: the total score, each side's name, portrait and four combat
 * stats, and two buttons. The buttons fade to black and load either the character selection scene
 * or the game scene. Portraits are matched to the lowercased player and opponent names chosen on
 * the selection screen.
 */
using System.Collections;
using System.Collections.Generic;
using SLinq;
using UnityEngine;

public class ResultScreen : MonoBehaviour {
    public GUIStyleAsset buttonStyle;
    public GUIStyleAsset scoreTitleStyle;
    public GUIStyleAsset scoreTextStyle;
    public GUIStyleAsset nameStyle;
    public GUIStyleAsset statTextStyle;
    public GUIStyleAsset statTextHightlightStyle;
    public GUIStyleAsset statValueStyle;

    public Texture2D playerInfoBackground;
    public Texture2D[] portraits;

    /// <summary>
    /// Lowered to 0 by FadeOutAndLoad, which greys out all buttons; nothing raises it again before
    /// the scene loads.
    /// </summary>
    int _buttonsEnabled = 1;
    bool buttonsEnabled {
        get {
            return _buttonsEnabled > 0;
        }
        set {
            _buttonsEnabled += value ? 1 : -1;
        }
    }

    Translator translator;
    Dictionary<string, Texture2D> portraitData;
    string playerName;
    string enemyName;
    public ButtonManager buttonManager;
    GUIStyle buttonStyleCopy;

	// Use this for initialization
	void Start ()
	{
	    translator = Localization.GetTranslator();
        // Keys each portrait by the lowercase text after its first underscore; for example,
        // "icon_Alpha" becomes "alpha". A texture name without an underscore throws.
        portraitData = portraits.ToDictionary(tex => tex.name.Split('_')[1].ToLower());
	    playerName = CharSelectionScreen.playerName.ToLower();
        enemyName = CharSelectionScreen.cpuName.ToLower();

	    buttonStyleCopy = new GUIStyle(buttonStyle.guiStyle);

        FaderOnGUI.Maxxed();
        FaderOnGUI.FadeIn(1);

        buttonManager.SubscribeButton("RESULTSCREEN_MENU");
        buttonManager.SubscribeButton("RESULTSCREEN_REMATCH");

	}

    void OnGUI() {
        GUI.enabled = buttonsEnabled;
        int score = Scoring.playerScore + Achievements.score;
        GUI.Label(Master2D.Rectangle("RESULTSCREEN_SCORE_TITLE"), translator.Translate("resultsScore"), scoreTitleStyle.guiStyle);
        GUI.Label(Master2D.Rectangle("RESULTSCREEN_SCORE"), score.ToString(), scoreTextStyle.guiStyle);

        DrawPlayerInfo();
        DrawEnemyInfo();
        if (buttonManager.HandleButton("RESULTSCREEN_MENU", translator.Translate("resultsReturn"), buttonStyleCopy)) {
            StartCoroutine(FadeOutAndLoad("CharacterSelectionScreen"));
        }

        if (buttonManager.HandleButton("RESULTSCREEN_REMATCH", translator.Translate("resultsRematch"), buttonStyleCopy)) {
            StartCoroutine(FadeOutAndLoad("HobbitGameScene"));
        }
    }

    void DrawPlayerInfo() {
        GUI.DrawTexture(Master2D.Rectangle("PLAYER_BACKGROUND"), playerInfoBackground);
        GUI.Label(Master2D.Rectangle("PLAYER_NAME"), translator.Translate(playerName), nameStyle.guiStyle);
        // Throws KeyNotFoundException if no portrait key matches the name.
        GUI.DrawTexture(Master2D.Rectangle("PLAYER_PORTRAIT"), portraitData[playerName]);
        DrawStats(Scoring.playerLog, Scoring.enemyLog, "PLAYER");
    }

    void DrawEnemyInfo() {
        GUI.DrawTexture(Master2D.Rectangle("ENEMY_BACKGROUND"), playerInfoBackground);
        GUI.Label(Master2D.Rectangle("ENEMY_NAME"), translator.Translate(enemyName), nameStyle.guiStyle);
        GUI.DrawTexture(Master2D.Rectangle("ENEMY_PORTRAIT"), portraitData[enemyName]);
        DrawStats(Scoring.enemyLog, Scoring.playerLog, "ENEMY");
    }

    /// <summary>
    /// Attacks and blocks are highlighted when at least the opponent's, misses and hits taken when
    /// at most. Ties highlight both sides. Example: 5 attacks against 3 highlights only this side's
    /// attacks.
    /// </summary>
    void DrawStats(Scoring.CombatantLog log, Scoring.CombatantLog other, string prefix) {
        DrawStat("resultsSuccessfulAttacks", prefix + "_ATTACKS", log.attacks, log.attacks >= other.attacks);
        DrawStat("resultsMisses", prefix + "_MISSES", log.misses, log.misses <= other.misses);
        DrawStat("resultsSuccessfulBlocks", prefix + "_BLOCKS", log.totalBlocks, log.totalBlocks >= other.totalBlocks);
        DrawStat("resultsHitsTaken", prefix + "_HITS", log.hits, log.hits <= other.hits);
        

    }

    /// <summary>
    /// Element names combine prefix, stat and suffix, for example "PLAYER_ATTACKS_TITLE" and
    /// "PLAYER_ATTACKS_VALUE".
    /// </summary>
    void DrawStat(string label, string elem, int val, bool highlight) {
        GUI.Label(Master2D.Rectangle(elem + "_TITLE"), translator.Translate(label), highlight ? statTextHightlightStyle.guiStyle : statTextStyle.guiStyle);
        GUI.Label(Master2D.Rectangle(elem + "_VALUE"), val.ToString(), statValueStyle.guiStyle);
    }

    IEnumerator FadeOutAndLoad(string scene) {
        buttonsEnabled = false;
        // Unsubscribing keeps a second button press from starting another load during the fade.
        buttonManager.UnsubscribeButton("RESULTSCREEN_MENU");
        buttonManager.UnsubscribeButton("RESULTSCREEN_REMATCH");

        yield return FaderOnGUI.FadeTo(1f, 1f);
        Application.LoadLevel(scene);
    }
    
}
