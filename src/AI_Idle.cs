/*
 * Cross-fades the idle animation whenever the character's footing changes, polling Footwork each
 * frame and comparing it with the footing seen on the previous frame.
 */
using UnityEngine;

public class AI_Idle : MonoBehaviour {

	Combatant _combatant;
	Combatant combatant {
		get {
			_combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
			return _combatant;
		}
	}
	
	Footwork _footwork;
	Footwork footwork {
		get {
			_footwork = _footwork ?? combatant.GetComponentInChildren<Footwork>();
			return _footwork; 
		}
	}
	
	public Animator animator;
	
	public StancedAnimationSet idleSet = new StancedAnimationSet();
	
	private Footwork.Footing lastFooting;
	
	/// <summary>
	/// Seeds the last footing so that no clip plays until the footing really changes.
	/// </summary>
	void Awake () {
		lastFooting = footwork.footing;
	}
	
	void Update () {
		Footwork.Footing newFooting = footwork.footing;
		if (newFooting==lastFooting) return;
		lastFooting = newFooting;
		string clipName = idleSet.GetClipForStance(newFooting);
		animator.CrossFade(clipName, 0.3f);
	}

}
