/*
 * Holds a weapon transform and finds the character's LimbLookup lazily, so the weapon can be
 * reparented to the limb named lefthand.
 */
using UnityEngine;

public class AI_SwitchHands : MonoBehaviour, IResettable {
	
	public Transform weaponTransform;
	
	public LimbLookup _limbLookup;
	public LimbLookup limbLookup {
		get {
			_limbLookup = _limbLookup ?? combatant.GetComponentInChildren<LimbLookup>();
			return _limbLookup;
		}
	}
	
	private Combatant _combatant;
	protected Combatant combatant {
		get {
			_combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
			return _combatant;
		}
	}	
	
	void SwitchWeaponHand () {
		// Assigning parent keeps the weapon's world position and rotation rather than snapping to
		// the hand.
		weaponTransform.parent = limbLookup.GetLimb("lefthand");
	}

	public void ResetForRematch ()
	{
	}
}
