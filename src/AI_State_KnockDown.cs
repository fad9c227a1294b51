/*
 * Hit state that uses the knock-down action. It shows the spare weapon every frame while active
 * and restores the original weapon on exit.
 */
using UnityEngine;

public class AI_State_KnockDown : AI_State_TakeHit {
	
	AI_SwapWeapon swapWeapon;
	
	void Awake () {
		swapWeapon = combatant.GetComponentInChildren<AI_SwapWeapon>();
	}	
	
	protected override AI_TakeHit hitAction {
		get {
			// Overrides the base lookup so that the cached hit action is the knock-down variant.
			_hitAction = _hitAction ?? combatant.GetComponentInChildren<AI_TakeKnockDown>();
			return _hitAction;
		}
	}		
	
	void LateUpdate() {
		// Switch hands once currently animating.
		if (isActive && swapWeapon) swapWeapon.SwitchToSpare();
	}
		
	protected override void OnDeactivate() {
		base.OnDeactivate();

		hitAction.StopAction();
		
		if (swapWeapon) swapWeapon.SwitchToOrig();
	}	
}
