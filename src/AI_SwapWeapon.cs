/*
 * Toggles visibility between an original and a spare weapon by enabling one set of child renderers
 * and disabling the other. Awake and the rematch reset both show the original.
 */
using UnityEngine;

public class AI_SwapWeapon : AI_Action, IResettable {
	
	public GameObject originalWeapon;
	public GameObject spareWeapon;
	
	Combatant _combatant;
	Combatant combatant {
		get {
			_combatant = _combatant ?? Hierarchy.GetComponentInParents<Combatant>(transform);
			return _combatant;
		}
	}	
	
	void Awake () {
		SwitchToOrig();
	}
	
	public void SwitchToSpare() {
		SwapEm(true);
	}
	
	public void SwitchToOrig() {
		SwapEm(false);
	}
	
	/// <summary>
	/// Only renderers change; the weapon objects themselves stay active.
	/// </summary>
	void SwapEm(bool showSpare) {
		Renderer[] spareRends = spareWeapon.GetComponentsInChildren<Renderer>();
		foreach (Renderer spareRend in spareRends) {
			spareRend.enabled = showSpare;
		}
		
		Renderer[] origRends = originalWeapon.GetComponentsInChildren<Renderer>();
		foreach (Renderer origRend in origRends) {
			origRend.enabled = !showSpare;
		}
	}

	public void ResetForRematch ()
	{
		SwitchToOrig();
	}
}
