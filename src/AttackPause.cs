/*
 * Each PauseAttack call restarts a 0.3-second wait coroutine, so repeated calls push its end
 * later.
 */
using UnityEngine;
using System.Collections;

public class AttackPause : MonoBehaviour {

	public AI_Attack attack = null;

	public void PauseAttack() {
		StopCoroutine("DoPauseAttack");
		StartCoroutine("DoPauseAttack");
	}

	IEnumerator DoPauseAttack() {
		Timer t = new Timer(0.3f);
		while(t) {
			yield return null;
		}
		
	}
	
	
	
}
