/*
 * Creates a fixed number of floaters per prefab in Start and hands them out by prefab. The pool
 * never grows or destroys floaters, so more requests than the pool size reuse floaters that are
 * still showing.
 */
using UnityEngine;
using System.Collections.Generic;
using SLinq;


public class FloaterPool : MonoBehaviour
{

    [System.Serializable]
    public class FloaterInfo
    {
        public GameObject floater;
        public int amount;
    }

    public FloaterInfo[] floaters;

    /// <summary>
    /// The pool is keyed by the prefab object itself. InitPool throws if a prefab is listed twice,
    /// and GetFloater throws for a prefab that was never listed.
    /// </summary>
    private Dictionary<GameObject, Floater[]> floaterPool;

	void Start ()
	{
	    InitPool();	
	}
	

    void InitPool()
    {
        floaterPool = new Dictionary<GameObject, Floater[]>();
        foreach (FloaterInfo flinfo in floaters)
        {
            List<Floater> floats = new List<Floater>();

            for (int i = 0; i < flinfo.amount; i++)
                floats.Add(CreateFloater(flinfo.floater));

            floaterPool.Add(flinfo.floater, floats.ToArray()); 
        }
    }

    Floater CreateFloater(GameObject prefab)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        // The prefab must carry a Floater component; otherwise the pool entry is null.
        return go.GetComponent<Floater>();
    }

    public Floater GetFloater(GameObject floater)
    {
        // A random idle floater is picked; with none idle, a busy one is taken over.
        Floater idle = floaterPool[floater].Where(fl => !fl.draw).Random();
        return idle != null ? idle : floaterPool[floater].Random();
    }

}
