/*
 * Remembers the direction of the opponent's last attack that this character parried or evaded, and
 * answers whether a planned attack comes from the other direction. Any other received contact, or
 * dealing a hit, clears the memory.
 */
using UnityEngine;

public class OpponentAttackDirection : MonoBehaviour {

	enum AttackDirection {
		Horizontal,
		Vertical,
		None
	}

	AttackDirection lastOpponentDirection = AttackDirection.None;


	Combatant _combatant;

	public Combatant combatant {
		get {
			return _combatant = _combatant ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>();
		}
	}

	void Start() {
		combatant.combatEvents.receiveHitEvent.Subscribe(OnReceiveHit);
		combatant.combatEvents.dealHitEvent.Subscribe(OnDealHit);
	}

	void OnReceiveHit(CombatHitEvent hitEvent) {
		if (hitEvent.contactType == WeaponContacts.WeaponContactType.Parry || hitEvent.contactType == WeaponContacts.WeaponContactType.Evade) {

			if (FightingInput.IsHorizontalAttack(hitEvent.combatAction)) {
				lastOpponentDirection = AttackDirection.Horizontal;
			}
			else if (FightingInput.IsVerticalAttack(hitEvent.combatAction)) {
				lastOpponentDirection = AttackDirection.Vertical;
			}
			else {
				// A parried action in neither direction group, such as Block, leaves no direction.
				lastOpponentDirection = AttackDirection.None;
			}

		} else {
			lastOpponentDirection = AttackDirection.None;
		}
	}

	void OnDealHit(CombatHitEvent hitEvent) {
		lastOpponentDirection = AttackDirection.None;
	}

	/// <summary>
	/// A horizontal action after a parried vertical attack, or a vertical one after a parried
	/// horizontal attack, returns true. Anything else, including when no direction is remembered,
	/// returns false.
	/// </summary>
	public bool IsCounterDirectional(CombatActionType combatAction) {

		bool isDirectional = false;

		if (FightingInput.IsHorizontalAttack(combatAction)) {
			if (lastOpponentDirection == AttackDirection.Vertical) {
				isDirectional = true;
			}
		}
		else if (FightingInput.IsVerticalAttack(combatAction)) {
			if (lastOpponentDirection == AttackDirection.Horizontal) {
				isDirectional = true;
			}
		}

		return isDirectional;
	}

}
