/*
 * Valid while the scene's BindingGame is in progress. On entry it clears movement and combat
 * events, each Behave forwards the fighting input to the bind action, and exit stops that action.
 */
using UnityEngine;

public class AI_State_BindSwords : AI_BioState {
	
	public FightingInput fightingInput;
	
	private BindingGame _bindingGame;
	private BindingGame bindingGame {
		get {
			// Found once through the object tagged Managers, then cached.
			if (_bindingGame==null) _bindingGame = GameObject.FindWithTag("Managers").GetComponentInChildren<BindingGame>();
			return _bindingGame;
		}
	}

	public AI_A_FocusOn focusAction;
	public AI_BindSwords bindAction;
	
	
	
	public override bool IsValid() {
		if (bindingGame.inProgress) return true;
		return false;
	}
	
	protected override void OnActivate() {
		combatEvents.DispatchMovementEvent(MoveDirectionType.None);
		combatEvents.DispatchCombatEvent(CombatActionType.None);
		base.OnActivate();
	}
	
	protected override void OnDeactivate() {
		bindAction.StopAction();
		
		base.OnDeactivate ();
	}
	
	public override void Behave() {
		bindAction.Act(fightingInput.combatInput);
		base.Behave();
	}
}
