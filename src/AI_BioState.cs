/*
 * Base for AI states that need the character's Combatant and combat events, each found once
 * through the enclosing CharacterRoot and then cached.
 */
using UnityEngine;

public class AI_BioState : AI_State {
	private Combatant _combatant;
	protected Combatant combatant {
		get {
			_combatant = _combatant ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Combatant>();
			return _combatant;
		}
	}
	
	private CharacterCombatEvents _combatEvents;
	protected CharacterCombatEvents combatEvents {
		get {
			_combatEvents = _combatEvents ?? combatant.GetComponentInChildren<CharacterCombatEvents>();
			return _combatEvents;
		}
	}
	
	/// <summary>
	/// Never valid unless a subclass overrides this.
	/// </summary>
	public override bool IsValid() {
		return false;
	}
}
