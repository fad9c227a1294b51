/*
 * Copies the inspector time scale into Time.timeScale every frame. On Left Control, it plays the
 * named attack clip once from its start, then fades it out over 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class TestAnimControl : MonoBehaviour {

	public Animation animator;
	public string attak;
	private bool killingAndAttacking;

	public float timeScale = 1f;
	
	void Update () {
		Time.timeScale = timeScale;
		if( Input.GetKeyDown( KeyCode.LeftControl ) ){
			KillAndAttack();
		}
	}

	private void KillAndAttack(){
		// Ignores presses while an attack is still running, so the coroutine never overlaps
		// itself.
		if( killingAndAttacking )
			return;

		StartCoroutine( "Kill" );
	}

	private IEnumerator Kill(){
		killingAndAttacking = true;
		AnimationState anis = animator[ attak ];
		anis.normalizedTime = 0f;
		animator.CrossFade( attak );
		while( animator.IsPlaying( attak ) && anis.normalizedTime < 1f ){
			yield return null;
		}
		animator.Blend( attak, 0f, 0.2f );
		
		killingAndAttacking = false;
	}



}
