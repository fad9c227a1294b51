/*
 * Drives a single floating text label for the pool. StartFloater renders the text into the icon's
 * texture, then runs a fade-in, a hold and a fade-out while the offset's y falls by speed units
 * per second. Update recomputes the icon's rectangle each frame from the named 2D element shifted
 * by that offset. draw turns false when the sequence ends, which the pool treats as idle.
 */
using UnityEngine;
using System.Collections;

public class Floater : MonoBehaviour
{
    public string element2D;
    public HUDIcon icon;
    public TextGeneratorNew.StyleInfo style;
	
    public float startFadeTime = 0.2f;
	public float activeTime = 1.0f;
	public float endFadeTime = 1.0f;
	public float speed = 30;


    void Start()
    {
        draw = false;
        FontChecker.ModifyStyle(style);
    }

    private bool _draw;
    public bool draw
    {
        get {return _draw;}
        set
        {
            // Visibility is done through alpha; draw also marks whether the pool slot is in use.
            // Showing leaves the alpha to the fade-in, which starts from it.
            if (!value) icon.alpha = 0;
            _draw = value;
        }
    }

    public void StartFloater(string text)
    {
        draw = true;
        offset = Vector2.zero;
        StartCoroutine(DoFloater());

        GenerateText(icon, style, text);
    }

    private void GenerateText(HUDIcon icon, TextGeneratorNew.StyleInfo style, string text)
    {
        // Only the width and height are used here, and the offset does not change them.
        Rect rect = rectangle;
        icon.texture = new TextGeneratorNew((int)rect.width, (int)rect.height, style, text).texture;
    }

    public Vector2 offset { get; set; }

    public Rect rectangle
    {
        get
        {
            // The element is recentred without changing its size. For example, a 200x40 element
            // centred at (100,300) with offset (0,−15) becomes 200x40 centred at (100,285).
            Rect tRect = Master2D.Rectangle(element2D);

            Vector2 c = RectangleUtils.Center(tRect);
            c += offset;

            return RectangleUtils.SetCenter(tRect, c);
        }
    }


    IEnumerator DoFloater()
    {
        // Move runs across the whole lifetime without being awaited, while the fades run in
        // sequence. With the defaults it lasts 0.2 + 1 + 1 = 2.2 s and moves 30 × 2.2 = 66 units.
        StartCoroutine(Move(startFadeTime + activeTime + endFadeTime));
        yield return StartCoroutine(Fade(1, startFadeTime));
        yield return new WaitForSeconds(activeTime);
        yield return StartCoroutine(Fade(0, endFadeTime));
        draw = false;
    }

    IEnumerator Move(float time)
    {
        Timer t = new Timer(time);
        while (t)
        {

            offset -= Vector2.up * speed * Time.deltaTime;

            yield return null;
        }
    }

    IEnumerator Fade(float to, float fadeTime)
    {

        // Starting from the current alpha lets the fade-out continue from where the fade-in
        // finished.
        float fr = icon.alpha;

        Timer t = new Timer(fadeTime);

        while (t)
        {
            icon.alpha = Mathf.Lerp(fr, to, t.progress);
            yield return null;
        }

        icon.alpha = to;
    }

    void Update()
    {
        icon.rectangleSettings.rect = rectangle;
    }
}
