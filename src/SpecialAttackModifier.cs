/*
 * Multiplies weapon damage by specialMultiplier only while the character's current action is
 * EvadedCounter; the Combatant is found through CharacterRoot and cached.
 */
using UnityEngine;

public class SpecialAttackModifier : DamageModifier
{
	private Combatant _combatant;
	public Combatant combatant { get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>()); } }
	public float specialMultiplier = 1.5f;
	
	public override CombatHitEvent Modify (CombatHitEvent hitEvent)
	{
		if(combatant.currentCombatAction == CombatActionType.EvadedCounter) {
			hitEvent.weaponDamage *= specialMultiplier;	
		}
		
		return hitEvent;
	}
}
