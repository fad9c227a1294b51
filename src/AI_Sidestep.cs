/*
 * Sidestep walk that accepts only lateral moves and picks a left or right sidestep set by
 * direction and current footing. Block action points are spent each time a new step starts. If the
 * combatant is already in a Sidestep action, starting a step also dispatches an Evade event and
 * uses the parry window.
 */
using UnityEngine;

public class AI_Sidestep : AI_Walk {

	private Footwork _footwork;
	protected Footwork footwork {
		get {
			_footwork = _footwork ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<Footwork>();
			return _footwork;
		}
	}

	public ParryCounterWindow parryCounterWindow;

	public ActionPoints blockActionPoints;

	public StancedAnimationSet sidestepSetLeft = new StancedAnimationSet();
	public StancedAnimationSet sidestepSetRight = new StancedAnimationSet();
	
	public override void Act (MoveDirectionType walkDirection) {
		if (!TravelInput.IsLateralMove(walkDirection)) return; // Ignore if not a lateral move.
		
		if (isBusy) { // Issue all failsafe checks here.
			// Affordability is checked only while busy, so a character that is not stepping may
			// step without enough points.
			if (!blockActionPoints.CanAfford(CombatActionType.Block)) return; // Fail out because no action points.
		}
		
		StartWalk(walkDirection);
	}
	
	protected override void StartWalk (MoveDirectionType walkDirection) {
		// The same direction while already stepping is ignored, so points are spent once for each
		// change of direction.
		if (walkInput==walkDirection) return;
		walkInput = walkDirection;
		
		if (walkInput!=MoveDirectionType.None) {
			if (combatant.currentCombatAction == CombatActionType.Sidestep) {
				// Dispatch an evade event... which generally only occurs if not blocking.
				combatEvents.DispatchCombatEvent(CombatActionType.Evade);
				parryCounterWindow.UseParryWindow();
			}
			
			StartCoroutine("WaitForAnim");
			blockActionPoints.Deplete(CombatActionType.Block);
		}
	}
	
	protected override string GetAnim (MoveDirectionType walkDirection) {
		StancedAnimationSet animSet = GetStancedSet(walkDirection);
		return animSet.GetClipForStance(footwork.footing);
	}
	
	private StancedAnimationSet GetStancedSet(MoveDirectionType walkDirection) {
		if (walkDirection==MoveDirectionType.Left) return sidestepSetLeft;
		return sidestepSetRight;
	}
}
