/*
 * Holds the dying state while health is zero or below or the death action is still playing. Each
 * Behave drives that action and keeps facing the opponent.
 */
using UnityEngine;

public class AI_State_Die : AI_BioState {
	
	public HealthStatus healthStatus;
	
	private AI_Die _deathAction;
	private AI_Die deathAction {
		get {
			_deathAction = _deathAction ?? healthStatus.GetComponentInChildren<AI_Die>();
			return _deathAction;
		}
	}
	
	private AI_LookAtOpponent _faceOpponentAction;
	private AI_LookAtOpponent faceOpponentAction {
		get {
			_faceOpponentAction = _faceOpponentAction ?? combatant.GetComponentInChildren<AI_LookAtOpponent>();
			return _faceOpponentAction;
		}
	}

	
	public override bool IsValid() {
		
		// don't end until 100% done dying
		if (healthStatus.health <= 0) return true;		
		// Even if health recovers, the state holds until the death action finishes.
		if (deathAction.isBusy) return true;
		
		return false;
	}

	public override void Behave() {
		deathAction.Act(0);
		faceOpponentAction.FaceOpponent();
	}
}
