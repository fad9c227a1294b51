/*
 * Floats an uppercased, translated comment each time scoring reports a comment about the player's
 * combatant. In tutorial mode the handler is never subscribed, so no comments appear.
 */
using UnityEngine;

public class CommentFloaters : MonoBehaviour
{
    private FloaterPool _floaterPool;
    private FloaterPool floaterPool { get { return _floaterPool ?? (_floaterPool = Hierarchy.GetComponentWithTag<FloaterPool>()); } }

    public Scoring scoring;
    public GameObject floater;

    void Start()
    {
        if (TutorialMode.tutorialEnabled) return;

        Translator translator = Localization.GetTranslator();

        scoring.onComment.Subscribe((combatant, comment) =>
        {
            if (!combatant.isPlayer) return;

            Floater f = floaterPool.GetFloater(floater);
            f.StartFloater(translator.Translate(comment).ToUpper());
        });
    }
}
