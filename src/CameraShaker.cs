/*
 * Adds a decaying jolt to the camera: ShakeIt drives shakeMagnitude over a timer, and
 * GetPositionOffset adds that magnitude along the camera's up vector.
 */
using System;
using UnityEngine;
using System.Collections;

public class CameraShaker : AdditiveCameraScript {
	
	public const float shakeAmplitude = 0.7f;
	public const float shakeDuration = 0.4f;
	float shakeMagnitude = 0;
	
	public int shocks = 5;
	
	public void Shake(float power) {
		Shake(power, shocks, shakeDuration);
	}
	
	public void Shake(float power, int shocks) {
		Shake(power, shocks, shakeDuration);
	}
	
	public void Shake(float power, int shocks, float shakeDuration) {
		StartCoroutine(ShakeIt(power, shocks, shakeDuration));
	}
	
	IEnumerator ShakeIt(float power, int shocks, float shakeDuration) {
		Timer timer = new Timer(shakeDuration, true);
		while(timer) {
			// The (1 - progress) factor fades the jolt to zero; with power 1 at half progress the
			// scale is 0.35 times the square wave.
			shakeMagnitude = shakeAmplitude * power * Math.SquareWave(timer.progress * shocks) * (1 - timer.progress);
			yield return null;
		}
		shakeMagnitude = 0;
	}
	
	public override void GetPositionOffset(ref Vector3 offset, Vector3 fwd, Vector3 up) {
		offset = offset + up * shakeMagnitude;
		
		// Draws the offset as a debug line only; it does not affect the result.
		Vector3 shake = up * shakeMagnitude;
		var pos = Camera.main.transform.position;
		Debug.DrawLine(pos, pos + shake, Color.white);
	}
}
