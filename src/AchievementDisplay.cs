/*
 * Shows a popup for each unlocked achievement: a title, the translated name and a picture fade in,
 * stay, then fade out while a sound plays. Each unlock event pushes a coroutine onto a stack. The
 * DoMessages loop started in Start runs these coroutines one at a time, so popups never overlap.
 * Because the queue is a stack, the most recently unlocked achievement among those waiting is
 * shown first. Every popup reuses the same text generators, logo and alpha.
 */
using UnityEngine;
using System.Collections;


public class AchievementDisplay : MonoBehaviour
{
    private const float fadeInTime = 0.20f;
    private const float activeTime = 2.0f;
    private const float fadeOutTime = 1.00f;

    public HUDIcon background;
    public HUDIcon title;
    public HUDIcon logo;

    public HUDIcon achievementName;
    public AchievementPicture picture;

    public TextGeneratorNew.StyleInfo titleStyle;
    public TextGeneratorNew.StyleInfo nameStyle;

    private float _alpha;
    /// <summary>
    /// Setting alpha fades the background, title, name and logo together and remembers the value
    /// for the next fade to start from.
    /// </summary>
    private float alpha
    {
        get
        {
            return _alpha;
        }

        set
        {
            background.alpha = value;
            title.alpha = value;
            achievementName.alpha = value;
            logo.alpha = value;
            _alpha = value;
        }
    }

    private Translator translator;
    private TextGeneratorNew titleText;
    private TextGeneratorNew achievementText;
    private System.Collections.Generic.Stack<IEnumerator> achievements 
        = new System.Collections.Generic.Stack<IEnumerator>();

    public AudioAsset achievementMessageSound;

    void Start()
    {
        translator = Localization.GetTranslator();
        Initalize();

        StartCoroutine(DoMessages());

        GameService.onAchievementUnlocked.Subscribe(AchievementUnlocked);
    }

    void OnDestroy()
    {
        GameService.onAchievementUnlocked.Unsubscribe(AchievementUnlocked);
    }

    void Initalize()
    {
        titleText = CreateText(title, titleStyle);
        achievementText = CreateText(achievementName, nameStyle);
        alpha = 0;
    }

    private TextGeneratorNew CreateText(HUDIcon icon, TextGeneratorNew.StyleInfo style, string text = "")
    {
        // The text is rendered at the icon's rectangle size, truncated to whole pixels.
        TextGeneratorNew t = new TextGeneratorNew((int)icon.rectangleSettings.rect.width, (int)icon.rectangleSettings.rect.height, style, text);
        icon.texture = t.texture;
        return t;
    }

    private void AchievementUnlocked(Achievement achievement, int scoreResult)
    {
        // Calling the iterator method only creates the coroutine. Its body, including the text,
        // picture and sound, runs when DoMessages pops it, not at unlock time.
        achievements.Push(ShowAchievementUnlocked(achievement));
    }


    IEnumerator ShowAchievementUnlocked(Achievement achievement)
    {
        titleText.text = translator.Translate("achievement_unlocked");
        achievementText.text = translator.Translate(string.Format("achievement_{0}_title", achievement.id));

        logo.texture = picture.GetPicture(achievement.id);

        AudioPlayer.Blast(achievementMessageSound, Camera.main.transform.position);
        
        yield return StartCoroutine(Fade(1, fadeInTime));

        yield return new WaitForSeconds(activeTime);

        yield return StartCoroutine(Fade(0, fadeOutTime));
    }

    IEnumerator Fade(float to, float time)
    {
        // The fade starts from the current alpha, so it continues from wherever the last fade left
        // off.
        float from = alpha;

        Timer timer = new Timer(time);

        while (timer)
        {

            alpha = Mathf.Lerp(from, to, timer.progress);

            yield return null;
        }

        // The final assignment makes sure the exact target is reached, even if the last frame's
        // progress was short of 1.
        alpha = to;
    }

    IEnumerator DoMessages()
    {
        while (true)
        {
            if (achievements.Count > 0)
            {
                // Waiting on the popped coroutine keeps popups in sequence. With nothing queued,
                // the loop idles for one frame.
                yield return StartCoroutine(achievements.Pop());
            }
            else yield return null;
        }
    }
}
