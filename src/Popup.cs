/*
 * Shows a modal yes/no box and holds the answer in result. Callers yield on the Coroutine returned
 * by ShowPopup. That coroutine fades the box in, subscribes both buttons and waits for an answer,
 * then unsubscribes them and fades out.
 */
using System.Collections;
using UnityEngine;

public class Popup : MonoBehaviour {
    public Texture2D background;
    public GUIStyleAsset textStyle;
    public GUIStyleAsset buttonStyle;
    Translator translator;

    public bool? result { get; set; }

    float _alpha;
    float alpha {
        get {
            return _alpha;
        }
        set {
            _alpha = value;
            // Enabling follows visibility, so OnGUI runs only while alpha is above 0. The
            // assignment in Awake starts the component disabled.
            enabled = _alpha > 0;
        }
    }

    string text;

    ButtonManager _buttonManager;
    ButtonManager buttonManager {
        get {
            return _buttonManager ?? (_buttonManager = Hierarchy.GetComponentWithTag<ButtonManager>("ButtonManager"));
        }
    }

    GUIStyle buttonStyleCopy;

	// Use this for initialization
	void Awake ()
	{
	    translator = Localization.GetTranslator();
        alpha = 0;
	    buttonStyleCopy = new GUIStyle(buttonStyle.guiStyle);
	}
	
    public Coroutine ShowPopup(string text) {
        // Cleared first so a caller never reads the previous answer. The returned coroutine ends
        // after a new answer is stored and the fade-out has finished.
        result = null;
        alpha = 0;
        this.text = text;
        return StartCoroutine(DoPopup());
    }

    IEnumerator DoPopup() {
        yield return StartCoroutine(DoFade(1, 0.2f));

        buttonManager.SubscribeButton("POPUP_YES", true);
        buttonManager.SubscribeButton("POPUP_NO", true);
        // No is preselected.
        buttonManager.MakeSelected("POPUP_NO");

        while (result == null) {
            yield return null;
        }

        buttonManager.UnsubscribeButton("POPUP_YES");
        buttonManager.UnsubscribeButton("POPUP_NO");


        yield return StartCoroutine(DoFade(0, 0.2f));
    }

    IEnumerator DoFade(float to, float time) {
        float from = alpha;
        Timer t = new Timer(time, true);
        while (t) {
            alpha = Mathf.Lerp(from, to, t.progress);
            yield return null;
        }
        alpha = to;
    }

    void OnGUI() {
        if (alpha <= 0) {
            return;
        }
        GUI.depth = -100;
        GUI.color = new Color(1, 1, 1, alpha);
        GUI.DrawTexture(Master2D.Rectangle("POPUP"), background);
        GUI.Label(Master2D.Rectangle("POPUP_TEXT"), translator.Translate(text), textStyle.guiStyle);

        if (buttonManager.HandleButton("POPUP_YES", translator.Translate("yes"), buttonStyleCopy)) {
            // Only the first answer counts; later clicks during the fade-out don't change it.
            if (result == null) {
                result = true;
            }
        }
        if (buttonManager.HandleButton("POPUP_NO", translator.Translate("no"), buttonStyleCopy)) {
            if (result == null) {
                result = false;
            }
        }
    }

}
