/*
 * Multiplies weapon damage by powerMultiplier when the character's current combat action is a
 * power attack matching the configured type: horizontal, vertical or any.
 */
using UnityEngine;

public class PowerAttackModifier : DamageModifier
{
	public enum PowerAttackType
	{
		PowerAttackHorizontal,
		PowerAttackVertical,
		AnyPowerAttack
	}
	
	private Combatant _combatant;
	public Combatant combatant { get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>()); } }
	
	public PowerAttackType powerAttackType = PowerAttackType.PowerAttackHorizontal;
	
	public float powerMultiplier = 1.5f;
	
	public override CombatHitEvent Modify(CombatHitEvent hitEvent)
	{
		// Non-power actions return here, so AnyPowerAttack still boosts only power attacks.
		if (!FightingInput.IsPowerAttack(combatant.currentCombatAction)) return hitEvent;
		// && binds tighter than ||, so each line is its own case.
		if (powerAttackType == PowerAttackType.PowerAttackHorizontal && combatant.currentCombatAction == CombatActionType.PowerAttackHorizontal ||
			powerAttackType == PowerAttackType.PowerAttackVertical && combatant.currentCombatAction == CombatActionType.PowerAttackVertical ||
			powerAttackType == PowerAttackType.AnyPowerAttack)
		{
			hitEvent.weaponDamage *= powerMultiplier;
		}
		return hitEvent;
	}
}
