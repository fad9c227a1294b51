/*
 * Plays a block animation, chosen by the opponent's footing, in response to Block input. Act
 * filters the input and spends attack and block action points. StartCombatAction records the input
 * and launches the DoAttackAction coroutine, which waits for the clip to end before
 * RoundupAnimation clears the busy state. A running action other than a counter is cut short when
 * a new block arrives.
 */
using UnityEngine;
using System.Collections;


public class AI_Parry : AI_Combat {
	
	private OpponentReading _opponentReading;
	protected OpponentReading opponentReading {
		get {
			_opponentReading = _opponentReading ?? combatant.GetComponentInChildren<OpponentReading>();
			return _opponentReading;
		}
	}
	
	public ParryCounterWindow parryCounterWindow;

	// Parry Animations
	public StancedAnimationSet blocksAgainstRight = new StancedAnimationSet();
	public StancedAnimationSet blocksAgainstLeft = new StancedAnimationSet();
	public StancedAnimationSet parriesAgainstRight = new StancedAnimationSet();
	public StancedAnimationSet parriesAgainstLeft = new StancedAnimationSet();	


	public override void Act(CombatActionType input) {
		if (input!=CombatActionType.Block) return;
		// Without enough block points nothing happens, not even an interruption.
		if (!blockActionPoints.CanAfford(input)) return;
		
		if (isBusy) {
			bool isCounter = (combatInput == CombatActionType.Parry);
			if (isCounter) return; // Do NOT interrupt a counter.
			// Stopped by name, which only affects a coroutine that was started by string, as
			// StartCombatAction does.
			StopCoroutine("DoAttackAction");
			RoundupAnimation();
		}
		
		if (input == CombatActionType.Parry) {
			Debug.Log(" Counter... No need for AP depletion!");
		} else {
			attackActionPoints.Deplete(input);
			blockActionPoints.Deplete(input);
		}
		
		StartCombatAction (input);	
	}



	protected override void StartCombatAction(CombatActionType input) {
		base.StartCombatAction(input);
		// Repeating the same action does not restart the animation.
		if (combatInput==input) return;
		
		combatInput = input;
		
		if (combatInput!=CombatActionType.None) {
			StartCoroutine("DoAttackAction");			
		}
		
	}
	
	protected IEnumerator DoAttackAction () {

		isBusy = true;

		currentAnim = GetAnim(combatInput);
		AnimationState anis = animator[currentAnim];
		// Rewinds the clip so the wait below covers a full play from the start.
		anis.normalizedTime=0;

		animator.CrossFade(currentAnim, 0.2f);
		// Now we need to wait for this animation to end.
		while (animator.IsPlaying(currentAnim) && anis.normalizedTime < 1) {
			yield return null;
		}
		
		RoundupAnimation();		


	}
	
	protected override void RoundupAnimation() {
		if (!string.IsNullOrEmpty(currentAnim)) animator.Blend(currentAnim, 0, 0.2f);
		currentAnim = string.Empty;
		combatInput = CombatActionType.None;
		isBusy = false;		
	}
	

	protected override StancedAnimationSet GetAnimSet (CombatActionType input) {
		Footwork opponentFootwork = combatant.opponent.GetComponentInChildren<Footwork>();
		if (input == CombatActionType.Block) {
			if (opponentFootwork.footing==Footwork.Footing.Right) return blocksAgainstRight;
			return blocksAgainstLeft;
		}
		return null;
	}
}
