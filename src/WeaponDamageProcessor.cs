/*
 * Builds a hit event carrying baseWeaponDamage and passes it through the damageModifiers list
 * before returning it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponDamageProcessor : MonoBehaviour
{
	public WeaponType weaponType;	
	public float baseWeaponDamage = 10;
	public List<DamageModifier> damageModifiers = new List<DamageModifier>();
	
	public CombatHitEvent GetHitEvent(Combatant attacker, Combatant receiver, CombatActionType combatAction, WeaponContacts.WeaponContactType contactType)
	{
		// Example: damage 10 with two modifiers multiplying by 1.5 and 2 ends at 30.
		CombatHitEvent hitEvent = new CombatHitEvent(attacker, receiver, combatAction, contactType, baseWeaponDamage);
		hitEvent = Modify(hitEvent);
		return hitEvent;
	}
	
	public CombatHitEvent Modify(CombatHitEvent hitEvent)
	{
		// Runs in list order, each modifier seeing the previous result and scaling its damage.
		for (int i = 0; i < damageModifiers.Count; i++)
		{
			DamageModifier mod = damageModifiers[i];
			hitEvent = mod.Modify(hitEvent);
		}
		
		return hitEvent;
	}
}
