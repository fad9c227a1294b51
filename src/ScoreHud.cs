/*
 * Renders the HUD's score title and the player's score into icon textures. It then keeps the score
 * current by rewriting the generator's text on each score update.
 */
using UnityEngine;

public class ScoreHud : MonoBehaviour
{

    Scoring _scoring;
    Scoring scoring {
        get { return _scoring ?? (_scoring = Hierarchy.GetComponentWithTag<Scoring>()); }
    }

    public HUDIcon scoreTitle;
    public HUDIcon scoreIcon;

    public TextGeneratorNew.StyleInfo titleStyle;
    public TextGeneratorNew.StyleInfo scoreStyle;

    public TextGeneratorNew scoreGenerator;

    Translator translator;

	void Start () {

        FontChecker.ModifyStyle(titleStyle);
	    FontChecker.ModifyStyle(scoreStyle);

        GenerateText(scoreTitle, titleStyle, "hud_score");
        // The initial "0" also goes through translation and upper-casing; later updates write the
        // raw number.
        scoreGenerator = GenerateText(scoreIcon, scoreStyle, "0");

        scoring.onScoreUpdated.Subscribe(OnScoreUpdated);


	}

    TextGeneratorNew GenerateText(HUDIcon icon, TextGeneratorNew.StyleInfo style, string text) {
        if (translator == null) {
            translator = Localization.GetTranslator();
        }
        // Sized from the Master2D rectangle named in the icon's settings.
        string name = icon.rectangleSettings.element2DName;
        Rect rect = Master2D.Rectangle(name);
        string translation = translator.Translate(text).ToUpper();
        TextGeneratorNew generator = new TextGeneratorNew((int) rect.width, (int) rect.height, style, translation);
        icon.texture = generator.texture;

        return generator;
    }

    void OnScoreUpdated(Combatant combatant, int score) {
        if (combatant.isPlayer) {
            scoreGenerator.text = score.ToString();
        }
    }
}
