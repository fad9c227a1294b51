/*
 * Multiplies weapon damage by verticalAttackModifier when the character's current action is a
 * vertical attack; the default of 1 leaves damage unchanged.
 */
using UnityEngine;

public class VerticalAttackModifier : DamageModifier
{
	private Combatant _combatant;
	public Combatant combatant { get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>()); } }
	
	public float verticalAttackModifier = 1;
	
	public override CombatHitEvent Modify(CombatHitEvent hitEvent)
	{
		if(FightingInput.IsVerticalAttack(combatant.currentCombatAction))
		{
			hitEvent.weaponDamage *= verticalAttackModifier;	
		}

		return hitEvent;
	}
}
