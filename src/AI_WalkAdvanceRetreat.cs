/*
 * Plays one cycle of a forward or backward walk clip for Advance or Retreat input and ignores new
 * input until that cycle ends. StartWalk records the direction and starts WaitForAnim, which
 * rewinds and plays the clip and waits until it has played once or stopped. It then blends the
 * clip out and clears the input and the busy flag; StopAction cuts this short.
 */
using UnityEngine;
using System.Collections;

public class AI_WalkAdvanceRetreat : AI_Action {
	
	public Animator animator;
	
	public string walkForward;
	public string walkBackward;
	
	private MoveDirectionType _walkInput = MoveDirectionType.None;
	protected MoveDirectionType walkInput {
		get { return _walkInput; }
		set { _walkInput = value; }
	}
	
	public bool isBusy { get; private set; }
	
	private Combatant _combatant;
	protected Combatant combatant {
		get {
			_combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
			return _combatant;
		}
	}
	
	CharacterCombatEvents _combatEvents;
	protected CharacterCombatEvents combatEvents {
		get {
			_combatEvents = _combatEvents ?? combatant.GetComponentInChildren<CharacterCombatEvents>();
			return _combatEvents;
		}
	}	
	
	private string currentAnim = string.Empty;
	
	public void Act (MoveDirectionType walkDirection) {
		if (isBusy) return;
		
		StartWalk(walkDirection);
	}
	
	public void StopAction () {
		StopCoroutine("WaitForAnim");
		
		if (!string.IsNullOrEmpty(currentAnim)) animator.Blend(currentAnim, 0, 0.1f);
		
		walkInput = MoveDirectionType.None;
		isBusy = false;
	}
	
	protected void StartWalk (MoveDirectionType walkDirection) {
		// The current direction is ignored if repeated. Once the walk ends the input resets to
		// None, so the same direction can start again.
		if (walkInput==walkDirection) return;
		walkInput = walkDirection;
		
		if (walkInput!=MoveDirectionType.None) {

			StartCoroutine("WaitForAnim");
		}
	}
	
	IEnumerator WaitForAnim () {
		// Figure out which anim to use.
		isBusy = true;
	
		string anim = GetAnim(walkInput);
		currentAnim = anim;
		
		
		AnimationState anis = animator[anim];
		anis.normalizedTime=0;
		// After the rewind this floors to 0, so whenReady is 1 and the wait ends after one full
		// pass of the clip.
		int startTime = Mathf.FloorToInt(animator[anim].normalizedTime);
		int whenReady = startTime+1;
		
		animator.CrossFade(anim, 0); // no fade time - get it going!
		
		// Now we need to wait for this animation to end.
		while (animator.IsPlaying(anim) && anis.normalizedTime < whenReady) {
			yield return null;
		}
		
		animator.Blend(anim, 0, 0.1f);
		
		walkInput = MoveDirectionType.None;
		isBusy = false;
	}	
	
	protected string GetAnim(MoveDirectionType walkDirection) {
		if (walkDirection==MoveDirectionType.Retreat) return walkBackward;
		if (walkDirection==MoveDirectionType.Advance) return walkForward;
		return string.Empty;
	}

}
