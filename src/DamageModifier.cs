/*
 * Base for components that take a hit event and return it adjusted.
 */
using UnityEngine;

public abstract class DamageModifier : MonoBehaviour
{
	public abstract CombatHitEvent Modify(CombatHitEvent hitEvent);
}
