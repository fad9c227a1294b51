/*
 * Declares a component with no members, so it adds no behaviour itself.
 */
using UnityEngine;

public class WeaponSweetSpot : MonoBehaviour
{	
}
