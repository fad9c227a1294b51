/*
 * Turns keyboard and joystick button presses into a combat action for its character. After a
 * FightStarted game event, each Update polls the bind table for the character's control mode. If
 * the travel input is Retreat, a plain attack is raised to a vertical power attack. The result
 * goes to the FightingInput found under the same CharacterRoot. The collaborating components are
 * looked up on first use and then cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerFightingInput : MonoBehaviour {
    public const KeyCode KEY_HORIZONTAL = KeyCode.Z;
    public const KeyCode KEY_HORIZONTAL_ALT = KeyCode.Y;
    public const KeyCode KEY_VERTICAL = KeyCode.X;
    public const KeyCode KEY_BLOCK = KeyCode.C;
    private FightingInput _fightingInput;
    private FightingInput fightingInput {
        // Found once by climbing to the nearest CharacterRoot ancestor and searching its children,
        // then cached; both must exist or the lookup fails.
        get { return _fightingInput != null ? _fightingInput : _fightingInput = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<FightingInput>(); }
    }

    private Combatant _combatant;
    private Combatant combatant {
        get { return _combatant != null ? _combatant : _combatant = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>(); }
    }

    private Transform _trans;
    private Transform trans {
        get {
            if (_trans == null) {
                _trans = combatant.transform;
            }
            return _trans;
        }
    }

    /// <summary>
    /// Latest action from GetPlayerInput; it is None on any frame when no bound key is held.
    /// </summary>
    private CombatActionType combatInput = CombatActionType.None;

    /// <summary>
    /// Player 1's binds cover keyboard keys and the first joystick, while player 2's binds cover
    /// only the second joystick.
    /// </summary>
    private Dictionary<KeyCode, CombatActionType> keyBinds1 = new Dictionary<KeyCode, CombatActionType>();
    private Dictionary<KeyCode, CombatActionType> keyBinds2 = new Dictionary<KeyCode, CombatActionType>();
    Dictionary<KeyCode, CombatActionType> inputBinds
    {
        // Any control mode other than Player1 reads the second pad's binds.
        get { return combatant.controlMode == ControlMode.Player1 ? keyBinds1 : keyBinds2; }
    }

    private TravelInput _playerTravelInput;
    private TravelInput playerTravelInput {
        // This TravelInput is searched under the Combatant's object, not under CharacterRoot as
        // the other lookups are.
        get { return _playerTravelInput != null ? _playerTravelInput : _playerTravelInput = combatant.GetComponentInChildren<TravelInput>(); }
    }
    bool gameCommenced;

    void Awake() {
        // Several keys share an action: Z and Y both give a horizontal attack, and each pad has
        // two buttons for vertical attack and two for block.
        keyBinds1.Add(KEY_HORIZONTAL, CombatActionType.AttackHorizontal);
        keyBinds1.Add(KEY_HORIZONTAL_ALT, CombatActionType.AttackHorizontal);
        keyBinds1.Add(KEY_VERTICAL, CombatActionType.AttackVertical);
        keyBinds1.Add(KEY_BLOCK, CombatActionType.Block);
        keyBinds1.Add(KeyCode.Joystick1Button0, CombatActionType.AttackHorizontal);
        keyBinds1.Add(KeyCode.Joystick1Button1, CombatActionType.AttackVertical);
        keyBinds1.Add(KeyCode.Joystick1Button3, CombatActionType.AttackVertical);
        keyBinds1.Add(KeyCode.Joystick1Button4, CombatActionType.Block);
        keyBinds1.Add(KeyCode.Joystick1Button5, CombatActionType.Block);

        keyBinds2.Add(KeyCode.Joystick2Button0, CombatActionType.AttackHorizontal);
        keyBinds2.Add(KeyCode.Joystick2Button1, CombatActionType.AttackVertical);
        keyBinds2.Add(KeyCode.Joystick2Button3, CombatActionType.AttackVertical);
        keyBinds2.Add(KeyCode.Joystick2Button4, CombatActionType.Block);
        keyBinds2.Add(KeyCode.Joystick2Button5, CombatActionType.Block);

        GameEvents.gameStateEvent.Subscribe(OnGameEvent);
    }

    void OnGameEvent(GameEventType gameEvent)
    {
        if (gameEvent == GameEventType.FightStarted)
        {
            gameCommenced = true;
        }
    }

    void Update() {
        // Input is ignored until FightStarted arrives; nothing here clears the flag again.
        if (!gameCommenced) return;
        combatInput = GetPlayerInput();
        fightingInput.SetCombatInput(combatInput);
    }

    MoveDirectionType GetPlayerMoveInput() {
        return playerTravelInput.walkInput;
    }

    CombatActionType GetPlayerInput() {
        CombatActionType inp = CombatActionType.None;
        // Every held bound key overwrites inp, so when several are held the one enumerated last
        // wins; there is no fixed priority.
        foreach (KeyValuePair<KeyCode, CombatActionType> pair in inputBinds) {
            if (Input.GetKey(pair.Key))
                inp = pair.Value;
        }

        // Retreat plus an attack becomes a vertical power attack: a horizontal attack with
        // walkInput Retreat yields PowerAttackVertical, and Block passes through unchanged.
        if (FightingInput.IsHorizontalAttack(inp)) {
            if(playerTravelInput.walkInput == MoveDirectionType.Retreat)
                inp = CombatActionType.PowerAttackVertical;
        }
        if (FightingInput.IsVerticalAttack(inp)) {
            if(playerTravelInput.walkInput == MoveDirectionType.Retreat)
                inp = CombatActionType.PowerAttackVertical;
        }
        return inp;       
    }
}
