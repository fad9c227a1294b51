/*
 * Runs the pause menu. It uses the component's enabled flag as the paused state and draws the menu
 * with immediate-mode GUI whenever its alpha is above zero. Activate and Deactivate switch the
 * time modifier, the screen fader, this menu's fade and the HUD fade together. The leave and demo
 * actions first wait on a shared Popup for confirmation. Meanwhile the buttonsEnabled counter
 * unsubscribes the menu buttons, greys them out and blocks further pause changes. The menu also
 * holds the quality selector and a panel of control hints.
 */
using System.Collections;
using UnityEngine;

public class PauseScreen : MonoBehaviour {

    public ButtonManager buttonManager;
    public HUDIconLayer hudLayer;
    public Popup popup;

    public GUIStyleAsset titleStyle;
    public GUIStyleAsset titleShadowStyle;
    public GUIStyleAsset hintControlsTitleStyleAsset;
    public GUIStyleAsset hintControlsLabelsStyleAsset;
    public GUIStyleAsset buttonStyle;
    public GUIStyleAsset graphicsSettingsTitleStyle;
    public GUIStyleAsset graphicsSettingsText;
    public GUIStyleAsset descriptionStyle;
    public GUIStyleAsset graphicsButtonStyle;

    public Texture2D hintControls1;
    public Texture2D hintControls2;
    public Texture2D hintControls3;
    public Texture2D hintControls4;
    public Texture2D hintControls5;
    public Texture2D hintControls6;

    public Texture2D controlsBackground;
    public Texture2D graphicsSettingsBackground;
    public Texture2D graphicsSettingsSelector;

    const float backgroundFadeTime = 0.2f;
    const float backgroundStrenght = 0.7f;
    float alpha;

    Translator translator;
    /// <summary>
    /// Separate GUIStyle instances built in Start from the assets' styles; the button manager gets
    /// these instead of the assets' own objects.
    /// </summary>
    GUIStyle buttonStyleCopy;
    GUIStyle graphicsSettingsTextCopy;

    public void Toggle() {
        if (enabled) {
            Deactivate();
        } else {
            Activate();
        }
    }

    /// <summary>
    /// A counter rather than a bool, so disable and enable calls can pair up. It starts at 1; false
    /// decrements and true increments. Buttons are unsubscribed only on reaching 0 and resubscribed
    /// only on returning to 1. Example: a confirmation takes it from 1 to 0, which unsubscribes; a
    /// cancel brings it back to 1, which resubscribes. A further true would make it 2 with no
    /// subscribe call.
    /// </summary>
    int _buttonsEnabled = 1;
    bool buttonsEnabled {
        get {
            return _buttonsEnabled > 0;
        }
        set {
            _buttonsEnabled += value ? 1 : -1;
            if (_buttonsEnabled == 1) {
                EnableMainButtons();
            }
            if (_buttonsEnabled == 0) {
                DisableMainButtons();
            }
        }
    }

    /// <summary>
    /// These ids are subscribed and unsubscribed as a group. The three quality selector rectangles
    /// are only drawn and aren't in this list.
    /// </summary>
    string[] allButtons = { "PAUSE_CONTINUE_BUTTON", "PAUSE_MENU_BUTTON", "PAUSE_DEMO_BUTTON",
                      "PAUSE_GRAPHICSSETTINGS_GOOD_TEXT", "PAUSE_GRAPHICSSETTINGS_GREAT_TEXT", "PAUSE_GRAPHICSSETTINGS_FANTASTIC_TEXT" };

    void Start() {
        translator = Localization.GetTranslator();
        buttonStyleCopy = new GUIStyle(buttonStyle.guiStyle);
        graphicsSettingsTextCopy = new GUIStyle(graphicsSettingsText.guiStyle);
    }

    /// <summary>
    /// Only the exact string "true" pauses; null, "True" or any other value unpauses.
    /// </summary>
    public void SetPaused(string paused) {
        if (paused == "true") {
            Activate();
        } else {
            Deactivate();
        }
    }

    public void Activate() {
        // Refuses to pause while a confirmation popup has the buttons disabled; Deactivate has the
        // same guard.
        if (!buttonsEnabled) {
            return;
        }
        enabled = true;
        // Registers a near-zero time modifier keyed by this component; Deactivate removes it with
        // the same key.
        TimeManager.AddTimeModifier(this, 0.000001f);
        // The screen fader goes to the backdrop strength, this menu fades in and the HUD layer
        // fades out, all over the same 0.2 seconds.
        FaderOnGUI.FadeTo(backgroundStrenght, backgroundFadeTime);
        FadeTo(1, backgroundFadeTime);
        hudLayer.FadeTo(0, backgroundFadeTime);

        EnableMainButtons();
    }

    public void Deactivate() {
        if (!buttonsEnabled) {
            return;
        }
        enabled = false;
        TimeManager.RemoveTimeModifier(this);

        FaderOnGUI.FadeTo(0, backgroundFadeTime);
        FadeTo(0, backgroundFadeTime);
        hudLayer.FadeTo(1, backgroundFadeTime);

        DisableMainButtons();
    }

    void DisableMainButtons() {
        foreach (string button in allButtons) {
            buttonManager.UnsubscribeButton(button);
        }
    }

    void EnableMainButtons() {
        foreach (string button in allButtons) {
            buttonManager.SubscribeButton(button, true);
        }
    }

    /// <summary>
    /// Stops any running DoFade so the new fade starts from the current alpha. Both calls use the
    /// string form, because StopCoroutine by name only stops coroutines that were started by name.
    /// </summary>
    Coroutine FadeTo(float to, float time) {
        StopCoroutine("DoFade");
        return StartCoroutine("DoFade", new FadeInfo(to, time));
    }

    IEnumerator DoFade(FadeInfo fadeInfo) {
        float from = alpha;
        Timer t = new Timer(fadeInfo.duration, true);
        while (t) {
            alpha = Mathf.Lerp(from, fadeInfo.targetValue, t.progress);
            yield return null;
        }
        // Sets the exact target once the timer ends.
        alpha = fadeInfo.targetValue;
    }

    void OnGUI() {
        // Skips all drawing and button handling while fully transparent.
        if (alpha == 0) {
            return;
        }
        // The popup draws at depth -100, which places it above this menu's depth 0.
        GUI.depth = 0;
        GUI.color = new Color(1, 1, 1, alpha);

        // Greys out and blocks every control drawn below while the counter is 0 or less.
        GUI.enabled = buttonsEnabled;

        // Drawn twice in the same rectangle, the shadow style first so the title sits on top.
        GUI.Label(Master2D.Rectangle("PAUSE_TITLE"), translator.Translate("pausePaused").ToUpper(),
                  titleShadowStyle.guiStyle);
        GUI.Label(Master2D.Rectangle("PAUSE_TITLE"), translator.Translate("pausePaused").ToUpper(),
                  titleStyle.guiStyle);

        if (buttonManager.HandleButton("PAUSE_CONTINUE_BUTTON", translator.Translate("continue").ToUpper(), buttonStyleCopy)) {
            Deactivate();
        }

        if (buttonManager.HandleButton("PAUSE_MENU_BUTTON", translator.Translate("pauseExit").ToUpper(), buttonStyleCopy)) {
            LoadMenu();
        }

        DrawGraphicsSettings();

        if (buttonManager.HandleButton("PAUSE_DEMO_BUTTON", translator.Translate("pauseDemo").ToUpper(), buttonStyleCopy)) {
            StartDemo();
        }

        GUI.Label(Master2D.Rectangle("PAUSE_DEMO_DESCRIPTION"), translator.Translate("pauseDemoHint"),
                  descriptionStyle.guiStyle);
        DrawControls();
    }

    void DrawGraphicsSettings() {
        GUI.DrawTexture(Master2D.Rectangle("PAUSE_GRAPHICSSETTINGS_BACKGROUND"), graphicsSettingsBackground);

        // Maps the current quality to its selector rectangle. The highlight is drawn before the
        // text buttons so the labels sit over it.
        string selectedButton = null;
        switch (GameSettings.quality) {
            case GameSettings.Quality.Good:
                selectedButton = "PAUSE_GRAPHICSSETTINGS_GOOD_SELECTOR";
                break;
            case GameSettings.Quality.Great:
                selectedButton = "PAUSE_GRAPHICSSETTINGS_GREAT_SELECTOR";
                break;
            case GameSettings.Quality.Fantastic:
                selectedButton = "PAUSE_GRAPHICSSETTINGS_FANTASTIC_SELECTOR";
                break;
        }

        GUI.DrawTexture(Master2D.Rectangle(selectedButton), graphicsSettingsSelector);

        // Each text button stores its quality. The highlight moves on a later GUI pass, because it
        // is read from GameSettings.quality at the top of this method.
        if (
            buttonManager.HandleButton("PAUSE_GRAPHICSSETTINGS_GOOD_TEXT", translator.Translate("pauseGraphicsGood").ToUpper(), graphicsSettingsTextCopy)) {
                GameSettings.SetQualitySetting(GameSettings.Quality.Good);
        }
        
        if (buttonManager.HandleButton("PAUSE_GRAPHICSSETTINGS_GREAT_TEXT", translator.Translate("pauseGraphicsGreat").ToUpper(), graphicsSettingsTextCopy)) {
                GameSettings.SetQualitySetting(GameSettings.Quality.Great);
        }

        if (buttonManager.HandleButton("PAUSE_GRAPHICSSETTINGS_FANTASTIC_TEXT", translator.Translate("pauseGraphicsFantastic").ToUpper(), graphicsSettingsTextCopy)) {
                GameSettings.SetQualitySetting(GameSettings.Quality.Fantastic);
        }

        GUI.Label(Master2D.Rectangle("PAUSE_GRAPHICSSETTINGS_TITLE"), translator.Translate("pauseGraphicsQuality").ToUpper(), graphicsSettingsTitleStyle.guiStyle);
    }

    void StartDemo() {
        StartCoroutine(FadeOutAndStartDemo());
    }

    IEnumerator FadeOutAndStartDemo() {
        // Disables the buttons, then waits for the popup coroutine. That coroutine ends only after
        // a yes or no has been stored, so result has a value afterwards.
        buttonsEnabled = false;
        yield return popup.ShowPopup("pause_sure");

        if (!popup.result.Value) {
            // Declined: raising the counter back to 1 resubscribes the menu buttons.
            buttonsEnabled = true;
            yield break;
        }

        // Confirmed: sets the difficulty mode and reloads the current scene. The counter isn't
        // raised again.
        DifficultyGUI.mainMode = DifficultyGUI.Mode.Showfight;
        Application.LoadLevel(Application.loadedLevel);
    }

    void LoadMenu() {
        StartCoroutine(FadeOutAndLoad("CharacterSelectionScreen"));
    }

    IEnumerator FadeOutAndLoad(string scene) {
        buttonsEnabled = false;
        yield return popup.ShowPopup("pause_sure");

        if (!popup.result.Value) {
            buttonsEnabled = true;
            yield break;
        }

        // Waits for the full-screen fade to 1 over one second before loading the scene.
        yield return FaderOnGUI.FadeTo(1f, 1f);
        Application.LoadLevel(scene);
    }

    /// <summary>
    /// Draws the texture at half its pixel size, centred on the rectangle, then shifts it by half
    /// the given offset.
    /// </summary>
    void DrawCenteredTexture(Rect rect, Texture2D texture, Vector2 offset) {
        float scale = 0.5f;
        Rect centered = rect;
        centered.width = texture.width * scale;
        centered.height = texture.height * scale;
        centered.center = rect.center;
        centered.x += offset.x * scale;
        centered.y += offset.y * scale;
        GUI.DrawTexture(centered, texture);

    }

    void DrawControls() {
        GUI.DrawTexture(Master2D.Rectangle("PAUSE_CONTROLS_BACKGROUND"), controlsBackground);

        GUI.Label(Master2D.Rectangle("PAUSE_CONTROLS_TITLE"), translator.Translate("controls"), hintControlsTitleStyleAsset.guiStyle);

        // Each offset is -(50 + h/2), which becomes -(25 + h/4) after halving. The drawn
        // half-height is h/4, so the texture's bottom edge sits 25 pixels above the label's
        // centre. Example: a texture with h = 100 is drawn 50 tall, centred 50 pixels above, with
        // its bottom 25 pixels above.
        float space = 50f;
        GUI.Label(Master2D.Rectangle("HintControlsLabels0"), translator.Translate("moveAndSidestep"), hintControlsLabelsStyleAsset.guiStyle);
        DrawCenteredTexture(Master2D.Rectangle("HintControlsLabels0"), hintControls1, new Vector2(0, -(space + hintControls1.height * 0.5f)));

        GUI.Label(Master2D.Rectangle("HintControlsLabels1"), translator.Translate("horizontalAttack"), hintControlsLabelsStyleAsset.guiStyle);
        DrawCenteredTexture(Master2D.Rectangle("HintControlsLabels1"), hintControls2, new Vector2(0, -(space + hintControls2.height * 0.5f)));

        GUI.Label(Master2D.Rectangle("HintControlsLabels2"), translator.Translate("verticalAttack"), hintControlsLabelsStyleAsset.guiStyle);
        DrawCenteredTexture(Master2D.Rectangle("HintControlsLabels2"), hintControls3, new Vector2(0, -(space + hintControls3.height * 0.5f)));

        GUI.Label(Master2D.Rectangle("HintControlsLabels3"), translator.Translate("block"), hintControlsLabelsStyleAsset.guiStyle);
        DrawCenteredTexture(Master2D.Rectangle("HintControlsLabels3"), hintControls4, new Vector2(0, -(space + hintControls4.height * 0.5f)));

        GUI.Label(Master2D.Rectangle("HintControlsLabels4"), translator.Translate("powerAttack"), hintControlsLabelsStyleAsset.guiStyle);
        DrawCenteredTexture(Master2D.Rectangle("HintControlsLabels4"), hintControls5, new Vector2(0, -(space + hintControls5.height * 0.5f)));

        GUI.Label(Master2D.Rectangle("HintControlsLabels5"), translator.Translate("pause"), hintControlsLabelsStyleAsset.guiStyle);
        DrawCenteredTexture(Master2D.Rectangle("HintControlsLabels5"), hintControls6, new Vector2(0, -(space + hintControls6.height * 0.5f)));
    }

}
