/*
 * Shows portraits, names and health bars for both combatants, blue on the left and red on the
 * right. Start hides the icons and disables the component. The ReadyToStart event fades the icons
 * in, fills portraits and names from each fighter's CharacterInfo, stores both health statuses and
 * re-enables the component. Update then writes each fighter's health progress into its bar
 * material every frame. Update reads those statuses, so the component stays disabled until
 * ReadyToStart has set them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealthBars : MonoBehaviour
{
    private CombatantManager combatantManager;
    public HUDIcon leftPortrait;
    public HUDIcon leftBar;

    public HUDIcon leftName;
    public HUDIcon rightPortrait;
    public HUDIcon rightBar;
    public HUDIcon rightName;

    public TextGeneratorNew.StyleInfo leftNameStyle;
    public TextGeneratorNew.StyleInfo rightNameStyle;

    private HealthStatus leftStatus;
    private HealthStatus rightStatus;

    private Translator translator;

    private List<HUDIcon> icons = new List<HUDIcon>();

    void Awake()
    {
        FontChecker.ModifyStyle(leftNameStyle);
        FontChecker.ModifyStyle(rightNameStyle);

        combatantManager =  Hierarchy.GetComponentWithTag<CombatantManager>("CombatantManager");
        GameEvents.gameStateEvent.Subscribe(OnGameEvent);
        
        // Icons are collected once in Awake; only these are hidden in Start and faded in later.
        icons.AddRange(GetComponentsInChildren<HUDIcon>());
    }

    void GenerateText(HUDIcon icon, TextGeneratorNew.StyleInfo style, string text)
    {
        if (translator == null) translator = Localization.GetTranslator();

        string elementName = icon.rectangleSettings.element2DName;

        // The text is sized from the Master2D element named by the icon, not from the icon's own
        // rectangle.
        Rect rect = Master2D.Rectangle(elementName);

        // Names pass through the translator and are uppercased, so the CharacterInfo name is used
        // as the translation key.
        TextGeneratorNew t = new TextGeneratorNew((int) rect.width, (int) rect.height, style, translator.Translate(text).ToUpper());

        icon.texture = t.texture;
    }

    void OnGameEvent(GameEventType gameEvent)
    {
        if (gameEvent == GameEventType.ReadyToStart)
        {
            enabled = true;

            foreach (HUDIcon icon in icons)
                icon.FadeAlphaTo(1, 0.5f);
            
            // CharacterInfo sits on the character root, found by walking up from the combatant's
            // transform.
            CharacterRoot blueRoot = Hierarchy.GetComponentInParents<CharacterRoot>(combatantManager.blue.transform);
            CharacterInfo blueInfo = blueRoot.GetComponent<CharacterInfo>();

            CharacterInfo redInfo =
                Hierarchy.GetComponentInParents<CharacterRoot>(combatantManager.red.transform).GetComponent<CharacterInfo>();

            leftPortrait.texture = blueInfo.hudPortrait;
            GenerateText(leftName, leftNameStyle, blueInfo.name);
            
            rightPortrait.texture = redInfo.hudPortrait;
            GenerateText(rightName, rightNameStyle, redInfo.name);

            leftStatus = combatantManager.blue.healthStatus;
            rightStatus = combatantManager.red.healthStatus;
        }
    }

    void Start()
    {
        foreach (HUDIcon icon in icons)
            icon.alpha = 0;

        enabled = false;
    }

    void Update()
    {
        // The health progress is written to the _Progress shader property unchanged, every frame.
        leftBar.renderer.material.SetFloat("_Progress", leftStatus.healthProgress);
        rightBar.renderer.material.SetFloat("_Progress", rightStatus.healthProgress);

        if (leftStatus.healthProgress <= 0.0f)
        {
            // Once a bar reaches zero, its _BlendSize is set to 0.
            leftBar.renderer.material.SetFloat("_BlendSize", 0.0f);
        }

        if (rightStatus.healthProgress <= 0.0f)
        {
            rightBar.renderer.material.SetFloat("_BlendSize", 0.0f);
        }
    }
}
