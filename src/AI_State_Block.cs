using UnityEngine;

public class AI_State_Block : AI_BioState {
	
	public ActionPoints blockActionPoints;
	public ActionPoints attackActionPoints;
	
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
	public AI_Block blockAction;
	public AI_A_FocusOn focusAction;
	
	private CombatActionType currentCombatType = CombatActionType.None;
	
	public ParryCounterWindow parryCounterWindow;
	
	public override bool IsValid() {
		// Check for states that go above this.
		if (attackAction.isBusy) {
			// During an attack, only block if points remain and it is not a power attack.
			if (!blockActionPoints.CanAfford(CombatActionType.Block)) return false; // Do not dupe blocks.
			if (FightingInput.IsPowerAttack(combatant.currentCombatAction)) return false; // Do not interrupt a power attack.
		} 
		
		// Check for counterable actions.
		if (isActive) {
			if (!blockAction.isBusy) return false;
			// An open counter window plus an offensive input ends the block so the counter can
			// run.
			if (parryCounterWindow.counterOpen && FightingInput.IsOffensiveAction(fightingInput.combatInput)) return false; // Do not interrupt with another parry.
		}
		
		// Set when we start the state.
		if (fightingInput.combatInput==CombatActionType.Block) return true;
		
		// Disable when we have stopped.
		if (blockAction.isBusy) {
			// With points left and a lateral input, hands over to sidestep.
			if (blockActionPoints.CanAfford(CombatActionType.Block) && TravelInput.IsLateralMove(travelInput.walkInput)) return false; // Force Sidestep.
			
			return true;
		}
		
		return false;
	}
	
	protected override void OnActivate() {
		base.OnActivate();
		
		currentCombatType = fightingInput.combatInput;
	}
	
	protected override void OnDeactivate() {
		base.OnDeactivate();
		
		blockAction.StopAction();
	}

	public override void Behave() {
		currentCombatType = fightingInput.combatInput;

		// Do the block action.
		blockAction.Act(currentCombatType);
		
		// Needs combatant.opponent to be set.
		focusAction.LookAt(combatant.opponent.worldPosition);
		faceOpponentAction.FaceOpponent();
		
		base.Behave();
	}
}
