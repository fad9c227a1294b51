// Project class missing from the first commit: marks a fighter as a member of the flock; displace lets the flock push it.
using UnityEngine;

public class SimpleFlockMember : MonoBehaviour {
	public bool displace = true;
}
