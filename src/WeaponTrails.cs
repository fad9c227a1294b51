/*
 * Drives three trail renderers from the owning Combatant's actions. StartWeaponTrail always starts
 * the refraction trail and, for counter actions, the mirror or glow trail depending on
 * OpponentAttackDirection. A per-frame CheckOffensive coroutine and the combat event subscription
 * both stop all trails once the action is no longer offensive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponTrails: MonoBehaviour
{
	private Combatant _combatant;
	private Combatant combatant { get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<Combatant>(transform)); } }
	
	public WeaponTrailRenderer refractionRenderer;
	public WeaponTrailRenderer glowRenderer;
	public WeaponTrailRenderer mirrorRenderer;
	
	OpponentAttackDirection opponentAttackDirection;
	
	// Use this for initialization
	void Start ()
	{
		combatant.combatEvents.combatEvent.Subscribe(OnCombatEvent);
		opponentAttackDirection = combatant.GetComponentInChildren<OpponentAttackDirection>();
	}
	
	void OnCombatEvent(CombatActionType combatAction)
	{
		if (!FightingInput.IsOffensiveAction(combatAction)) {
			StopWeaponTrail();
		}
	}
	
	public void StartWeaponTrail()
	{
	    refractionRenderer.StartTrail();		
		if (FightingInput.IsCounterAction(combatant.currentCombatAction)) {
			
			// want this to be controlled by the opponentAttackDirection component,
			// so mirror counters as a concept are still valid.
			bool isMirrorCounter = opponentAttackDirection.IsCounterDirectional(combatant.currentCombatAction);
			
			if(isMirrorCounter) {
				mirrorRenderer.StartTrail();	
			} else {
	    		glowRenderer.StartTrail();
			}
		}
		
		// Restarted by name so repeated starts keep a single checking loop.
		StopCoroutine("CheckOffensive");
		StartCoroutine("CheckOffensive");
	}
	
	IEnumerator CheckOffensive()
	{
		while (true)
		{
			if (!FightingInput.IsOffensiveAction(combatant.currentCombatAction))
			{
				StopWeaponTrail();
			}
			// Keeps checking every frame until StopWeaponTrail stops the coroutine.
			yield return null;
		}
	}
	
	public void StopWeaponTrail()
	{
		refractionRenderer.StopTrail();
		// StopTrail on a renderer already off starts no fade, so all can be stopped
		// unconditionally.
		glowRenderer.StopTrail();
		if(mirrorRenderer != null) mirrorRenderer.StopTrail();
		
		StopCoroutine("CheckOffensive");
	}
}
