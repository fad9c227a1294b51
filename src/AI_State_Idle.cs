/*
 * Fallback state that is always valid. On entry it dispatches no movement and no combat action,
 * and while active it looks toward the opponent if there is one.
 */
using UnityEngine;

public class AI_State_Idle : AI_BioState {
	
	public AI_A_FocusOn focusAction;
	
	private AI_LookAtOpponent _faceOpponentAction;
	private AI_LookAtOpponent faceOpponentAction {
		get {
			_faceOpponentAction = _faceOpponentAction ?? combatant.GetComponentInChildren<AI_LookAtOpponent>();
			return _faceOpponentAction;
		}
	}

	
	
	public override bool IsValid() {
		return true;
	}
	

	protected override void OnActivate() {
		combatEvents.DispatchMovementEvent(MoveDirectionType.None);
		combatEvents.DispatchCombatEvent(CombatActionType.None);
		
		base.OnActivate();
	}
	
	protected override void OnDeactivate() {
		base.OnDeactivate ();
	}
	
	public override void Behave() {
		// The opponent may not be assigned yet, so looking is skipped until it is.
		if (combatant.opponent!=null) {
			focusAction.LookAt(combatant.opponent.worldPosition);
			faceOpponentAction.FaceOpponent();
		}
		base.Behave();
	}
}
