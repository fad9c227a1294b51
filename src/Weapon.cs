using UnityEngine;


/// <summary>
/// Holds no data or logic; it can only serve as a type to attach and look up.
/// </summary>
public class Weapon : MonoBehaviour
{			
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frsame
	void Update ()
	{
	}
}
