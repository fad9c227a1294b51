/*
 * Modifier that returns every hit event unchanged, leaving damage as is.
 */
using UnityEngine;

public class SimpleDamageModifier : DamageModifier
{
	public override CombatHitEvent Modify(CombatHitEvent hitEvent)
	{
		return hitEvent;
	}
}
