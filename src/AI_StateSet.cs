/*
 * Serializable named list of AI states, indexed by stateName in AI_StatePrioritizer.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AI_StateSet
{
    public string stateName = "<INSERT NAME>";
    public List<AI_State> orderList = new List<AI_State>();
}
