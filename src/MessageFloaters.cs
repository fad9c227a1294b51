/*
 * Shows a translated, uppercased message on a pooled floater, optionally with its own hold time.
 * The translator is fetched in Start, so ShowMessage needs Start to have run first.
 */
using UnityEngine;

public class MessageFloaters : MonoBehaviour
{
    private FloaterPool _floaterPool;
    private FloaterPool floaterPool { get { return _floaterPool ?? (_floaterPool = Hierarchy.GetComponentWithTag<FloaterPool>()); } }

    
    public GameObject floater;

    private Translator translator;

    void Start()
    {
        translator = Localization.GetTranslator();
    }

    public void ShowMessage (string message)
    {
        Floater f = floaterPool.GetFloater(floater);
        f.StartFloater(translator.Translate(message).ToUpper());
    }

    public void ShowMessage(string message, float duration)
    {
        Floater f = floaterPool.GetFloater(floater);
        // The duration is written onto the pooled floater and is not reset, so any later message
        // that gets the same floater also holds for this long.
        f.activeTime = duration;
        f.StartFloater(translator.Translate(message).ToUpper());
    }
}
