/*
 * Reads the P1_ or P2_ Vertical and Horizontal input axes, chosen by control mode. It turns them
 * into a walk direction relative to the combatant's facing and sends it each frame to the
 * TravelInput under the same CharacterRoot. Input is ignored for non-player combatants and until
 * FightStarted arrives. On CharacterLost, a player combatant disables this component and a
 * coroutine forces Retreat for half a second. ResetForRematch turns the component back on.
 */
using UnityEngine;
using System.Collections;

public class PlayerTravelInput : MonoBehaviour, IResettable
{

    private TravelInput _travelInput;
    private TravelInput travelInput {
        get { return _travelInput != null ? _travelInput : _travelInput = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<TravelInput>(); }
    }

    private ActionAxis _actionAxis;
    private ActionAxis actionAxis {
        // The action axis is found by the ActionAxis tag and then cached.
        get { return _actionAxis != null ? _actionAxis : _actionAxis = Hierarchy.GetComponentWithTag<ActionAxis>("ActionAxis"); }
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

    private Transform _opponentTrans;
    private Transform opponentTrans {
        get {
            if (_opponentTrans == null) {
                _opponentTrans = combatant.opponent.transform;
            }
            return _opponentTrans;
        }
    }

    /// <summary>
    /// Must be assigned in the inspector, because GetActualDirection reads its edge proximity and
    /// best sidestep.
    /// </summary>
    public ArenaEdgeAwareness edgeAwareness;

    public string playerPrefix {
        get { return combatant.controlMode == ControlMode.Player1 ? "P1_" : "P2_"; }
    }

    Vector3 rawInput = Vector3.zero;
    MoveDirectionType walkInput = MoveDirectionType.None;
    bool gameCommenced;

    void Awake()
    {
        GameEvents.gameStateEvent.Subscribe(OnGameEvent);
    }

    void OnDestroy()
    {
        GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
    }

    void OnGameEvent(GameEventType eventType)
    {
        if (eventType == GameEventType.FightStarted)
        {
            gameCommenced = true;
        }

        if (eventType == GameEventType.CharacterLost && combatant.isPlayer)
        {
            // Disabling stops Update from overwriting the forced retreat, while the coroutine
            // keeps running because disabling a MonoBehaviour does not stop its coroutines.
            enabled = false;
            StepBack();
        }
    }

    void StepBack()
    {
        // Stopping first means a repeated loss restarts the half-second retreat instead of running
        // two copies side by side.
        StopCoroutine("DoStepBack");
        StartCoroutine("DoStepBack");
    }

    IEnumerator DoStepBack()
    {
        travelInput.SetWalkInput(MoveDirectionType.Retreat);

        Timer t = new Timer(0.5f);
        // Retreat is sent again every frame because TravelInput clears its walk input one frame
        // after each set.
        while (t)
        {
            travelInput.SetWalkInput(MoveDirectionType.Retreat);
            yield return null;
        }

        travelInput.SetWalkInput(MoveDirectionType.None);
    }

    public void ResetForRematch()
    {
        if (combatant.isPlayer)
            enabled = true;
    }

    void Update() {
        if (!combatant.isPlayer) return;
        if (!gameCommenced) return;
        rawInput = GetRawInput();
        walkInput = GetActualDirection(rawInput);
        travelInput.SetWalkInput(walkInput);
    }

    Vector3 GetRawInput() {
        Vector3 inp = Vector3.zero;

        // Vertical wins: Horizontal is read only when the rounded vertical value is zero, so a
        // diagonal stick gives pure z input. Rounding turns 0.6 into 1 and 0.4 into 0.
        float vert = Mathf.Round(Input.GetAxis(playerPrefix + "Vertical"));
        if (vert != 0f) inp.z = vert;
        else {
            float horz = Mathf.Round(Input.GetAxis(playerPrefix + "Horizontal"));
            if (horz != 0f) inp.x = horz;
        }
        return inp;
    }

    MoveDirectionType GetPlayerInput(Vector3 rawInput) {
        MoveDirectionType adjusted = GetActualDirection(rawInput);
        
        float vert = rawInput.z;
        if (vert != 0f)
        {
            if (vert == -1f)
                return MoveDirectionType.Right;
            else if (vert == 1f)
                return MoveDirectionType.Left;
        }
        float horz = rawInput.x;
        if (horz != 0f)
        {
            if (horz == -1f)
                return MoveDirectionType.Retreat;
            else if (horz == 1f)
                return MoveDirectionType.Advance;
        }
        return MoveDirectionType.None;
    }

    bool tooCloseToEdge
    {
        // Edge proximity above 0.9 counts as too close to the edge to keep retreating.
        get { return edgeAwareness.edgeProximity > 0.9f; }
    }

    MoveDirectionType GetActualDirection(Vector3 rawInput)
    {
        // X input moves along the action axis's x. A positive dot with the combatant's forward
        // gives Advance, otherwise Retreat, or the best sidestep when near the edge. Example: x =
        // -1 with forward along xAxis gives a dot of -1, so Retreat.
        if (rawInput.x != 0f)
        {
            Vector3 axis = actionAxis.xAxis * rawInput.x;
            float dot = Vector3.Dot(combatant.forward, axis);
            if (dot > 0f)
                return MoveDirectionType.Advance;
            else 
            {
                if(tooCloseToEdge)
                    return edgeAwareness.bestSidestep;
                else
                    return MoveDirectionType.Retreat;
            }
        }
        // Z input is judged against the combatant's right vector, so the same stick direction can
        // be Left or Right depending on facing. A dot of zero counts as Left.
        if (rawInput.z != 0f)
        {
            Vector3 axis = actionAxis.zAxis * rawInput.z;
            float dot = Vector3.Dot(combatant.right, axis);
            if (dot > 0f)
                return MoveDirectionType.Right;
            else
                return MoveDirectionType.Left;
        }
        return MoveDirectionType.None;
    }
}
