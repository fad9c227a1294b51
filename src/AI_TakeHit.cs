/*
 * Plays a hit reaction. Act starts the PlayHit coroutine unless one is already running; that
 * coroutine flashes every BasicHitFlash on the character, announces the hit through combat events,
 * plays the clip chosen by current footing and waits for it to end. RoundupAnimation then fades
 * the clip out, announces None and clears isBusy, and StopAction does the same at once. Subclasses
 * change only the combat type that is announced.
 */
using UnityEngine;
using System.Collections;

public class AI_TakeHit : MonoBehaviour {

	public Animator animator;
	
	private BasicHitFlash[] _hitFlashes;
	public BasicHitFlash hitFlash;
	private BasicHitFlash[] hitFlashes {
		get {
			if (_hitFlashes == null) _hitFlashes = combatant.GetComponentsInChildren<BasicHitFlash>();
			return _hitFlashes;
		}
	}
	
	private Combatant _combatant;
	protected Combatant combatant {
		get {
			_combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
			return _combatant;
		}
	}
	
	/// <summary>
	/// Overridden by subclasses to announce a different action when a hit starts.
	/// </summary>
	protected virtual CombatActionType combatType {
		get { return CombatActionType.TakeHit; }
	}
	
	private CombatActionType _combatInput = CombatActionType.None;
	protected CombatActionType combatInput {
		get { return _combatInput; }
		set { _combatInput = value; }
	}
	
	private Footwork _footwork;
	protected Footwork footwork {
		get {
			_footwork = _footwork ?? combatant.GetComponentInChildren<Footwork>();
			return _footwork;
		}
	}
	
	private WeaponContacts _weaponContacts;
	protected WeaponContacts weaponContacts {
		get {
			_weaponContacts = _weaponContacts ?? combatant.GetComponentInChildren<WeaponContacts>();
			return _weaponContacts;
		}
	}
	
	private CharacterCombatEvents _combatEvents;
	protected CharacterCombatEvents combatEvents {
		get {
			_combatEvents = _combatEvents ?? combatant.GetComponentInChildren<CharacterCombatEvents>();
			return _combatEvents;
		}
	}
	
	public StancedAnimationSet hitAnimations;
	
	private string currentAnim;

	public bool isBusy { get; protected set; }

	
	public void Act (float hitForce) {
		// Hits that arrive while a reaction plays are dropped, not queued.
		if (isBusy) return;
		StartCoroutine("PlayHit", hitForce);
	}
	
	public void StopAction () {
		// Stopped by name, which only affects a coroutine started by string, as Act does.
		StopCoroutine("PlayHit");
		isBusy = false;
		RoundupAnimation();		
	}
	

	IEnumerator PlayHit (float hitForce) {
		foreach (BasicHitFlash bhf in hitFlashes) {
			bhf.Glow();						
		}
		isBusy = true;
		currentAnim = GetHitAnimation(hitForce);

		combatEvents.DispatchCombatEvent(combatType);
		
		// A missing clip is logged and the hit ends at once, as nothing plays.
		AnimationState anis = animator[currentAnim];
		if (anis==null) {
			Debug.Log ("Anim '"+currentAnim+"' could not be found for some reason!");
		}
		else anis.normalizedTime=0;
		
		animator.CrossFade(currentAnim, 0.2f);
		// Now we need to wait for this animation to end.
		while (animator.IsPlaying(currentAnim) && anis.normalizedTime < 1) {
			yield return null;
		}
		
		RoundupAnimation();
	}	

	
	/// <summary>
	/// The clip depends only on the footing at the moment of the hit.
	/// </summary>
	string GetHitAnimation (float hitForce) {
		Footwork.Footing thisFooting = footwork.footing;
		return hitAnimations.GetClipForStance(thisFooting);
	}	
	
	protected void RoundupAnimation() {
		// Fades the clip weight to zero over 0.1 seconds instead of cutting it off.
		if (!string.IsNullOrEmpty(currentAnim)) animator.Blend(currentAnim, 0, 0.1f);
		combatEvents.DispatchCombatEvent(CombatActionType.None);
		isBusy = false;
	}
}
