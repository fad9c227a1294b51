/*
 * Pairs a serialized list of AI_State instances with a lighter description that records only their
 * types. GetDescription copies each state's runtime type, in list order, into a new
 * OrderDescription and leaves its owner unset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class OrderDescription
{
    public GameObject owner;
    public List<System.Type> behaviours = new List<Type>();
}

[Serializable]
public class OrderExecution
{
    [SerializeField]
    private List<AI_State> _behaviours = new List<AI_State>();
    public List<AI_State> behaviours
    {
        get
        {
            return _behaviours;
        }
    }

    public OrderDescription GetDescription()
    {
        OrderDescription desc = new OrderDescription();
        for (int i = 0; i < behaviours.Count; i++)
        {
            desc.behaviours.Add(behaviours[i].GetType());
        }

        return desc;
    }
}
