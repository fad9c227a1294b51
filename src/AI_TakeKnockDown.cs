/*
 * Hit reaction identical to AI_TakeHit except that it announces KnockDown.
 */
using UnityEngine;

public class AI_TakeKnockDown : AI_TakeHit {

	protected override CombatActionType combatType {
		get { return CombatActionType.KnockDown; }
	}	
}
