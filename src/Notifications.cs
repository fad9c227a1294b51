/*
 * Shows notifications, each a title and a message, in four HUD icons, one at a time.
 * ShowNotification and ShowTimedNotification push a coroutine onto a stack. The DoMessages loop
 * pops the stack and runs each coroutine to completion, so the most recently pushed waiting
 * notification is shown next. Each notification sets its texts, fades in, waits, and fades out
 * through the shared alpha property. Untimed notifications stay on screen until KillCurrent is
 * called while they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Notifications : MonoBehaviour
{
    public HUDIcon background;
    public HUDIcon title;
    public HUDIcon message;
    public HUDIcon command;

    public TextGeneratorNew.StyleInfo titleStyle;
    public TextGeneratorNew.StyleInfo messageStyle;
    public TextGeneratorNew.StyleInfo commandStyle;

    float _alpha;
    /// <summary>
    /// The setter writes the same value to all four icons, so they always fade together.
    /// </summary>
    float alpha {
        get {
            return _alpha;
        }
        set {
            background.alpha = value;
            title.alpha = value;
            message.alpha = value;
            command.alpha = value;
            _alpha = value;
        }
    }

    const float fadeInTime = 0.1f;
    const float fadeOutTime = 0.1f;

    Stack<IEnumerator> messages = new Stack<IEnumerator>();
    Translator translator;
    TextGeneratorNew titleText;
    TextGeneratorNew messageText;
    TextGeneratorNew commandText;

    // Use this for initialization
    void Start()
    {
        translator = Localization.GetTranslator();
        Initalize();

        StartCoroutine(DoMessages());
    }

    void Initalize()
    {
        titleText = CreateText(title, titleStyle);
        messageText = CreateText(message, messageStyle);
        commandText = CreateText(command, commandStyle);

        alpha = 0f;
    }

    /// <summary>
    /// Sizes the generator to the icon's rectangle, dropping any fraction of a pixel, and gives the
    /// icon the generator's texture.
    /// </summary>
    TextGeneratorNew CreateText(HUDIcon icon, TextGeneratorNew.StyleInfo style) {
        Rect rect = icon.rectangleSettings.rect;
        TextGeneratorNew text = new TextGeneratorNew((int) rect.width, (int) rect.height, style);
        icon.texture = text.texture;
        return text;
    }

    public void ShowNotification(string title, string text) {
        messages.Push(DoMessage(title, text));
    }

    /// <summary>
    /// Null while idle or fading out after a kill, false while a notification runs, true once a
    /// kill has been requested.
    /// </summary>
    public bool? killCurrent { get; private set; }



    /// <summary>
    /// Ignored while idle, so a request made between notifications can't end the next one early.
    /// DoMessages resets the flag to false before each notification, which also drops a request
    /// made during a timed one.
    /// </summary>
    public void KillCurrent() {
        if (killCurrent != null) {
            killCurrent = true;
        }
    }

    public void ShowTimedNotification(float time, string title, string text) {
        messages.Push(DoTimedMessage(time, title, text));
    }

    IEnumerator DoTimedMessage(float time, string title, string text) {
        titleText.text = translator.Translate(title);
        messageText.text = translator.Translate(text);
        commandText.text = string.Empty;

        yield return StartCoroutine(Fade(1, fadeInTime));
        yield return new WaitForSeconds(time);
        yield return StartCoroutine(Fade(0, fadeOutTime));
    }

    

    /// <summary>
    /// The body runs only when DoMessages starts the iterator, so the text is translated and set at
    /// display time, not when it is queued.
    /// </summary>
    IEnumerator DoMessage(string title, string text) {

        titleText.text = translator.Translate(title);
        messageText.text = translator.Translate(text);
        commandText.text = string.Empty;

        yield return StartCoroutine(Fade(1f, fadeInTime));

        // Polls once per frame until KillCurrent sets the flag.
        while (killCurrent == null || (bool) killCurrent == false) {
            yield return null;
        }

        killCurrent = null;
        

        yield return StartCoroutine(Fade(0f, fadeOutTime));
    }

    IEnumerator Fade(float to, float time) {
        float from = alpha;
        Timer t = new Timer(time);
        while (t) {
            alpha = Mathf.Lerp(from, to, t.progress);
            yield return null;
        }
        alpha = to;
    }

    IEnumerator DoMessages() {
        while (true) {
            if (messages.Count > 0) {
                killCurrent = false;
                yield return StartCoroutine(messages.Pop());
            } else {
                killCurrent = null;
                yield return null;
            }
        }
    }
}
