using UnityEngine;
using System.Collections;

public class AI_Walk : AI_Action {

	public Animator animator;
		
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
	
	
	private MoveDirectionType currentMoveInput = MoveDirectionType.None;
	private MoveDirectionType lastKnownInput = MoveDirectionType.None;
	
	private string currentAnim = string.Empty;
	
	public virtual void Act (MoveDirectionType walkDirection) {
		// Recorded even while busy, so a looping walk can see whether input changed.
		currentMoveInput = walkDirection;
		if (isBusy) return;
		
		StartWalk(walkDirection);
	}
	
	public void StopAction () {
		StopCoroutine("WaitForAnim");
		
		if (!string.IsNullOrEmpty(currentAnim)) animator.Blend(currentAnim, 0, 0.1f);
		
		walkInput = MoveDirectionType.None;
		isBusy = false;
	}
	
	protected virtual void StartWalk (MoveDirectionType walkDirection) {
		// Ignores repeats of the active direction so the coroutine is not restarted.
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
		lastKnownInput = walkInput;
		currentAnim = anim;
		
		
		// Do not force first animation to be completed if looping.
		AnimationState anis = animator[anim];
		// Only clamped clips are rewound; looping clips keep their phase so the first cycle need
		// not finish.
		if (anis.wrapMode == WrapMode.ClampForever) anis.normalizedTime=0;
		
		if (anis.wrapMode == WrapMode.ClampForever) animator.CrossFade(anim, 0); // no fade time - get it going!
		else if (anis.wrapMode == WrapMode.Loop) animator.CrossFade(anim, 0.3f); // fade into the first.
		
		
		if (anis.wrapMode == WrapMode.ClampForever) {
			// Now we need to wait for this animation to end.
			while (animator.IsPlaying(anim) && anis.normalizedTime < 1) {
				yield return null;
			}
			animator.Blend(anim, 0, 0.1f);
		}
		
		else if (anis.wrapMode == WrapMode.Loop) {
			// Loop through n times at least until we stop getting input.
			
			bool hasInput = true;
			
			while (hasInput) {
				// Waits for the next whole cycle; for example from normalized time 2.3 it waits
				// until 3.0.
				float startTime = Mathf.Floor(anis.normalizedTime);
				float endTime = startTime+1;
				while (anis.normalizedTime < endTime) {
					yield return null;
				}
				// check to see if player has input again.
				hasInput = (currentMoveInput == lastKnownInput);
			}
			
			animator.Blend(anim, 0, 0.5f);
		}
		
		// Other wrap modes skip both waits and end at once.
		walkInput = MoveDirectionType.None;
		isBusy = false;
	}	
	
	protected virtual string GetAnim(MoveDirectionType walkDirection) {
		return string.Empty;
	}

}
