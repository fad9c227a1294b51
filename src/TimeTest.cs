/*
 * Applies the inspector value to Time.timeScale every frame, so editing it changes game speed
 * live.
 */
using UnityEngine;

public class TimeTest : MonoBehaviour {

	public float timeScale = 1f;
	
	void Update () {
		Time.timeScale = timeScale;
	}
}
