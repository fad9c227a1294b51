using UnityEngine;

/// <summary>
/// Marks a fighter as a member of the flock; displace lets the flock push it.
/// </summary>
public class SimpleFlockMember : MonoBehaviour {
	public bool displace = true;
}
