/*
 * Scales a hit's weapon damage by a multiplier picked from counterTiers using the character's
 * parry counter count, clamped to the last tier.
 */
using UnityEngine;

public class CounterCountModifier : DamageModifier
{
	private ParryCounterWindow _counterWindow;
	private ParryCounterWindow counterWindow { get { return _counterWindow ??
		(_counterWindow = Hierarchy.GetComponentInParents<CharacterRoot>(transform)
			.GetComponentInChildren<ParryCounterWindow>()); } }
	
	public float[] counterTiers = new float[3];
	
	public override CombatHitEvent Modify(CombatHitEvent hitEvent)
	{
		// Example: counterCounter 5 with three tiers gives Mathf.Min(5, 2) = 2, so counterTiers[2]
		// applies.
		int tier = Mathf.Min(counterWindow.counterCounter, counterTiers.Length-1);
		float modifier = counterTiers[tier];
		hitEvent.weaponDamage *= modifier;
		return hitEvent;
	}
}
