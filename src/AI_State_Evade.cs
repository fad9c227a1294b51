using UnityEngine;

public class AI_State_Evade : AI_BioState {
	
	public ActionPoints blockActionPoints;
	public OpponentReading opponentReading;
	public FightingInput fightingInput;
	public TravelInput travelInput;
	
	private AI_LookAtOpponent _faceOpponentAction;
	private AI_LookAtOpponent faceOpponentAction {
		get {
			_faceOpponentAction = _faceOpponentAction ?? combatant.GetComponentInChildren<AI_LookAtOpponent>();
			return _faceOpponentAction;
		}
	}
	
	
	public AI_Attack attackAction;
	public AI_Sidestep walkAction;
	public AI_Parry blockAction;
	public AI_A_FocusOn focusAction;
	
	private MoveDirectionType currentMoveType = MoveDirectionType.None;
	
	public ParryCounterWindow parryCounterWindow;
	
	public override bool IsValid() {
		// Check for states that go above this.
		
		// For evade... do not interrupt a current attack unless you can block.
		if (attackAction.isBusy && !blockActionPoints.CanAfford(CombatActionType.Block)) return false;
		
		// Check for counterable actions.
		if (isActive) {
			if (!walkAction.isBusy) return false;
			if (parryCounterWindow.counterOpen && FightingInput.IsOffensiveAction(fightingInput.combatInput)) return false; // Do not interrupt with another parry.
		}
		
		// Set when we start the state.
		if (TravelInput.IsLateralMove(travelInput.walkInput)) return true;
		
		// Disable when we have stopped.
		if (walkAction.isBusy) {
			if (blockActionPoints.CanAfford(CombatActionType.Block) && TravelInput.IsLateralMove(travelInput.walkInput)) return false; // Force Sidestep.
			
			return true;
		}
		
		return false;
	}
	
	protected override void OnActivate() {
		base.OnActivate();
		
		currentMoveType = travelInput.walkInput;
		
		// Signals Sidestep so AI_Sidestep treats later steps in this state as evades.
		combatEvents.DispatchCombatEvent(CombatActionType.Sidestep);
	}
	
	protected override void OnDeactivate() {
		base.OnDeactivate();
		
		walkAction.StopAction();
	}

	public override void Behave() {
		currentMoveType = travelInput.walkInput;

		// Do the sidestep action.
		walkAction.Act(currentMoveType);
		
		focusAction.LookAt(combatant.opponent.worldPosition);
		faceOpponentAction.FaceOpponent();
		
		base.Behave();
	}
}
