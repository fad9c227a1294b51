/*
 * Multiplies damage when the character answers an opponent's parried or evaded attack with a swing
 * on the other axis. OnReceiveHit, subscribed at Start, records the direction of the last such
 * incoming attack, and Modify compares the outgoing attack against it.
 */
using UnityEngine;

public class MirroredCounterModifier : DamageModifier
{
	private Combatant _combatant;
	public Combatant combatant { get { return _combatant ?? (_combatant =
		Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>()); } }

	public float modifier = 1.5f;
	
	enum AttackDirection { Horizontal, Vertical, None };
	AttackDirection lastOpponentDirection = AttackDirection.None;
	
	// Use this for initialization
	void Start () {
		combatant.combatEvents.receiveHitEvent.Subscribe(this.OnReceiveHit);
	}
	
	void OnReceiveHit(CombatHitEvent hitEvent) {
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Parry || hitEvent.contactType == WeaponContacts.WeaponContactType.Evade) {
			if(FightingInput.IsHorizontalAttack(hitEvent.combatAction)) {
				lastOpponentDirection = AttackDirection.Horizontal;
			} else if(FightingInput.IsVerticalAttack(hitEvent.combatAction)) {
				lastOpponentDirection = AttackDirection.Vertical;				
			} else {
				// A parried or evaded action on neither axis clears any earlier direction.
				lastOpponentDirection = AttackDirection.None;	
			}
		}
	}
	
	public override CombatHitEvent Modify(CombatHitEvent hitEvent)
	{
		bool modify = false;
		if(FightingInput.IsHorizontalAttack(hitEvent.combatAction))
		{
			// Horizontal after a recorded vertical, or vertical after a recorded horizontal,
			// counts as mirrored.
			if(lastOpponentDirection == AttackDirection.Vertical) modify = true;
		}
		else if(FightingInput.IsVerticalAttack(hitEvent.combatAction))
		{
			if(lastOpponentDirection == AttackDirection.Horizontal) modify = true;	
		}
		
		if(modify) {
			// Reset so one recorded direction boosts at most one hit.
			lastOpponentDirection = AttackDirection.None;
			hitEvent.weaponDamage *= modifier;
		}

		return hitEvent;
	}
}
