/*
 * Holds an idle string field; its Update does nothing.
 */
using UnityEngine;

public class AI_A_Idle : MonoBehaviour
{
    public string idle;

	void Update () {
	
	}
}
