/*
 * Runs a priority-ordered state machine: Awake indexes the named state sets and selects
 * currentSetName, then each Update picks the first enabled, valid state in the current set's list,
 * calling Deactivate and Activate when the choice changes and Behave on the winner every frame.
 * Switching sets only changes the list; the next Update performs any resulting swap.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_StatePrioritizer : MonoBehaviour
{
    public string description = string.Empty;

    public List<AI_StateSet> orderSets = new List<AI_StateSet>();
    public List<AI_State> orderList
    {
        get
        {
            return currentSet.orderList;
        }
    }

    public string currentSetName = string.Empty;

    public int currentOrderIndex = 0;

    public OrderExecution currentOrder
    {
        get
        {
            return _currentOrder;
        }
        set
        {
            _currentOrder = value;
        }
    }

    public AI_StateSet currentSet = null;

    public AI_State currentBehaviour {
        get;
        private set;
    }

    public bool showDebugLines = true;

    Dictionary<string, AI_StateSet> orderDict;
    public GameObject brainOwner;
    OrderExecution _currentOrder;

    /// <summary>
    /// List order is priority: the earliest enabled state whose IsValid is true wins, and the
    /// result is null when none qualifies.
    /// </summary>
    AI_State GetBehaviour()
    {
        AI_State state = null;
        foreach (var s in orderList)
        {
            if (s.enabled && s.IsValid())
            {
                state = s;
                break;
            }
        }
        return state;
    }

    void Awake()
    {
        orderDict = new Dictionary<string, AI_StateSet>();
        foreach (var o in orderSets)
        {
            // Dictionary.Add throws on a repeated stateName, so set names must be unique.
            orderDict.Add( o.stateName, o );
        }
        SetCurrentStateSet( currentSetName );
    }

    public void SetCurrentStateSet( string stateName )
    {
        // Needs orderDict, which Awake builds; an unknown name throws and leaves the current set
        // unchanged.
        if (orderDict.ContainsKey( stateName ) == false)
            throw new System.Exception("State '" + stateName + "' does not exist in " + this + "!");
        currentSetName = stateName;
        currentSet = orderDict[stateName];
    }

    void Update()
    {
        var aiState = GetBehaviour();
        if (aiState != currentBehaviour)
        {
            if (currentBehaviour != null)
                currentBehaviour.Deactivate();
            if (aiState != null)
                aiState.Activate();
            currentBehaviour = aiState;
        }

        if (currentBehaviour != null)
            currentBehaviour.Behave();
    }

    void OnDrawGizmos()
    {
        if (currentBehaviour != null)
            currentBehaviour.DrawGizmos();
    }
}
