/*
 * Provides an IMGUI menu for switching difficulty presets at runtime. Inspector presets are
 * indexed by mode in Awake. In Start, and again on each ReadyToStart event, the player and CPU
 * combatants are worked out and the current preset is applied. Applying a preset copies its AI
 * values into both combatants' DifficultySettings, sets Time.timeScale and records the mode in the
 * static mainMode. Showfight also makes both fighters invulnerable and hands the player's fighter
 * to the AI. The component disables itself after setup, so OnGUI draws nothing until something
 * enables it.
 */
using UnityEngine;

using System.Collections.Generic;

public class DifficultyGUI : MonoBehaviour
{
    /// <summary>
    /// This field is static, so a mode chosen here carries over to DifficultyGUI instances created
    /// later; Awake starts currentMode from it.
    /// </summary>
    public static Mode mainMode = Mode.Hard;
    
    public CombatantManager combatantManager;
    public GUIStyleAsset styleAsset;
    
    private Combatant playerOpponent, cpuOpponent;
    private DifficultySettings _cpuDifficulty, _playerDifficulty;
    /// <summary>
    /// Both settings lookups are cached. OnGameEvent clears the caches after reassigning the
    /// combatants, so the next access searches the new objects.
    /// </summary>
    private DifficultySettings cpuDifficulty { get { return _cpuDifficulty ?? (_cpuDifficulty = cpuOpponent.GetComponentInChildren<DifficultySettings>()); } }
    private DifficultySettings playerDifficulty { get { return _playerDifficulty ?? (_playerDifficulty = playerOpponent.GetComponentInChildren<DifficultySettings>()); } }

    public Mode currentMode;
    public List<DifficultyPreset> presets = new List<DifficultyPreset>();
    private Dictionary<Mode, DifficultyPreset> allPresets = new Dictionary<Mode, DifficultyPreset>();

    private bool _opponentAttacks = true;
    /// <summary>
    /// opponentAttacks and opponentAwaits are kept opposite, and both write agressiveOpponent on
    /// the CPU settings. Trace for opponentAwaits = true: opponentAttacks becomes false, which sets
    /// the flag to false, and the awaits setter then also writes !true = false.
    /// </summary>
    public bool opponentAttacks
    {
        get { return _opponentAttacks; }
        set 
        {
            _opponentAttacks = value;
            _opponentAwaits = !value;
            cpuDifficulty.agressiveOpponent = value;
        }
    }
    
    private bool _opponentAwaits;

    public bool opponentAwaits
    {
        get { return _opponentAwaits; }
        set
        {
            _opponentAwaits = value;
            opponentAttacks = !value;
            cpuDifficulty.agressiveOpponent = !value;
        }
    }

    private bool _playerIsAI;
    private bool playerIsAI
    {
        get { return _playerIsAI; }
        set 
        {
            // The early return skips the BrainToggler call when the value is unchanged.
            if (_playerIsAI == value) return;
            
            _playerIsAI = value; 
            playerOpponent.GetComponentInChildren<BrainToggler>().SetControlMode(value ? ControlMode.AI : ControlMode.Player1);
            
        }
    }


    void Awake()
    {
        foreach (DifficultyPreset p in presets)
        {
            // Dictionary.Add throws on a duplicate key, so each preset needs a distinct mode. A
            // currentMode with no preset makes the lookups in Start and OnGameEvent throw.
            allPresets.Add(p.mode, p);
        }
        
        currentMode = mainMode;
        enabled = false;
        GameEvents.gameStateEvent.Subscribe(OnGameEvent);	    	    
    }

    void OnDestroy()
    {
        GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
    }

    void OnGameEvent(GameEventType gameEvent)
    {
        if (gameEvent == GameEventType.ReadyToStart)
        {
            // Whichever of red or blue is the player becomes playerOpponent, and the other becomes
            // the CPU.
            playerOpponent = combatantManager.red.isPlayer ? combatantManager.red : combatantManager.blue;
            cpuOpponent = combatantManager.red.isPlayer ? combatantManager.blue : combatantManager.red;
            // The cached settings are cleared so the properties look them up again on the
            // combatants just chosen.
            _cpuDifficulty = _playerDifficulty = null;
            ToggleTo(allPresets[currentMode]);
        }
    }

    void Start()
    {
        playerOpponent = combatantManager.red.isPlayer ? combatantManager.red : combatantManager.blue;
        cpuOpponent = combatantManager.red.isPlayer ? combatantManager.blue : combatantManager.red;
        ToggleTo(allPresets[currentMode]);

        enabled = false;
    }

    void OnGUI()
    {
        DrawSimpleMenu();
    }


    private bool shown = false;

    void DrawSimpleMenu()
    {
        if (!shown)
        {
            // When collapsed, the menu is only a SHOW button along the top edge.
            var rect = new Rect(10, 0, 230, 20);
            
            if (GUI.Button(rect, "SHOW"))
                shown = true;
                
        } else
        {
            
            Rect menuRect = new Rect(10, 20, 230, 170);
            GUI.Box(menuRect, "");

            Rect hideRect = new Rect(menuRect.x, 0, menuRect.width, 20);
            if (GUI.Button(hideRect, "HIDE"))
            {
                shown = false;
                // Returning skips drawing the preset buttons in the frame the menu is hidden.
                return;
            }


            var innerRect = new Rect(menuRect.x, menuRect.y, menuRect.width, menuRect.height);
            innerRect.x += 5; innerRect.y += 5; innerRect.width -= 10; innerRect.height = 160;
            GUI.Box(innerRect, "");

            // The loop draws exactly four buttons from the first four presets. A list shorter than
            // four throws on the index, and presets past the fourth get no button.
            for (int i = 0; i < 4; i++)
            {
                
                // Rows are 40 pixels apart. For example, i = 3 gives y = 20 + 10 + 120 = 150, so
                // the row ends at 180, inside the box that ends at 190.
                var rect = new Rect(menuRect.x + 10, menuRect.y + 10 + i * 40, 210, 30);
                DrawDiffButton(rect, presets[i]);
            }
        }
    }
    
    void DrawDiffButton (Rect rect, DifficultyPreset preset)
    {
        
        // The active mode's button is greyed out. GUI.enabled is reset afterwards so later
        // controls are not affected.
        GUI.enabled = currentMode != preset.mode;
        
        if (GUI.Button(rect, preset.mode.ToString()))
        {
            // The player is set back to human and both fighters made vulnerable first, so leaving
            // Showfight gives control back and lets fights end; only Showfight turns both on again.
            playerIsAI = false;
            playerOpponent.GetComponentInChildren<HealthStatus>().invulnerable = false;
            cpuOpponent.GetComponentInChildren<HealthStatus>().invulnerable = false;
            ToggleTo(preset);

            if (preset.mode == Mode.Showfight)
            {
                playerIsAI = true;
            }
        }

        GUI.enabled = true;
    }
    
    
    
    
    void ToggleTo (DifficultyPreset preset)
    {
        currentMode = preset.mode;
        mainMode = currentMode;
        // Time.timeScale changes the speed of the whole game, not just the fighters.
        Time.timeScale = preset.timescale;
        ChangeDifficultySettings(cpuDifficulty, preset);
        ChangeDifficultySettings(playerDifficulty, preset); 
        // Applying a preset also collapses the menu.
        shown = false;
        
        if (preset.mode == Mode.Showfight)
        {
            Debug.Log("SHOWFIGHT!");
            // Invulnerability is only switched on here; choosing another mode from the menu clears
            // it first.
            playerOpponent.GetComponentInChildren<HealthStatus>().invulnerable = true;
            cpuOpponent.GetComponentInChildren<HealthStatus>().invulnerable = true;
        }
    }
    
    /// <summary>
    /// Only the AI tuning values are copied here; ToggleTo handles the mode and the time scale.
    /// </summary>
    void ChangeDifficultySettings (DifficultySettings opponentSettings, DifficultyPreset preset)
    {
        opponentSettings.telegraphSlowdownDuration = preset.telegraphSlowdownDuration;
        opponentSettings.horVerDistribution = preset.horVerDistribution;
        opponentSettings.minimumBindTapSpeed = preset.minimumBindTapSpeed;
        opponentSettings.maximumBindTapSpeed = preset.maximumBindTapSpeed;
        
        opponentSettings.chanceAtSidestepVertical = preset.chanceAtSidestepVertical;
        opponentSettings.chanceAtPowerAttack = preset.chanceAtPowerAttack;
        
        opponentSettings.odds = preset.odds;
        
    }
	
    [System.Serializable]
	public class DifficultyPreset 
	{
	    public Mode mode;
	    
	    
	    public float telegraphSlowdownDuration;
	    public ResponseOddsManager.ResponseOddsSet[] odds;
	    /// <summary>
	    /// A timescale of 1 is normal speed.
	    /// </summary>
	    public float timescale = 1;
	    
	    public float horVerDistribution = 0.5f;
        public float chanceAtSidestepVertical = 0.30f;
        public float chanceAtPowerAttack = 0.05f;
        public float minimumBindTapSpeed = 0.2f;
        public float maximumBindTapSpeed = 0.25f;
	}
	
	/// <summary>
	/// The mode names also serve as the button labels, through ToString.
	/// </summary>
	public enum Mode
	{
	    Easy,
	    Normal,
	    Hard,
	    Epic,
	    Showfight
	}
}
