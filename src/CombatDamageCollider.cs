/*
 * Finds and caches the nearest Combatant in this object's parents.
 */
using UnityEngine;

public class CombatDamageCollider : MonoBehaviour
{

	Combatant _combatant;
	Combatant combatant
	{
		get
		{
			return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<Combatant>(transform));
		}
	}

}
