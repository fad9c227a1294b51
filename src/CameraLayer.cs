/*
 * One blending slot of the camera rig: it holds the active CameraScript, a weight for mixing with
 * other layers and, during a cross-fade, a second script plus the fraction blended toward it.
 * CrossFade runs coroutines on the supplied MonoBehaviour that either fade the layer weight up or
 * down or blend between scripts, while HardCut switches at once through ForceTo. The fading flag
 * makes a later cross-fade wait until the running one ends. GetPositionAndLookVector is read each
 * frame for the layer's pose and field of view.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CameraLayer {
	CameraScript current;
	CameraScript crossFadeScript;
	public float weight = 0;
	public int layerNumber;
	float crossfadeFrac = 0;
	MonoBehaviour coroutineRunner;

	public bool fading = false;
	
	public CameraLayer(MonoBehaviour runner, int number) {
		coroutineRunner = runner;
		layerNumber = number;
	}
	
	public Coroutine CrossFade(CameraScript script, float duration, EasingType easingType, bool useTimeScale) {
		return coroutineRunner.StartCoroutine(CrossFadeImpl(script, duration, easingType, useTimeScale));
	}
	
	/// <summary>
	/// Starts the incoming script first, then waits out any running fade; an empty layer fades its
	/// weight in, a null script fades it out, and every other case blends between scripts.
	/// </summary>
	IEnumerator CrossFadeImpl(CameraScript script, float duration, EasingType easingType, bool useTimeScale) {
		if(script) {
			script.StartMoving();
		}
		while(fading) {
			yield return null;
		}
		
		if(current == null && script != null) {
			current = script;
			yield return coroutineRunner.StartCoroutine(FadeLayer(1, duration, useTimeScale));
		}
		else if(current != null && script == null) {
			yield return coroutineRunner.StartCoroutine(FadeLayer(0, duration, useTimeScale));
		}
		else {
			yield return coroutineRunner.StartCoroutine(CrossFadeScript(script, duration, easingType, useTimeScale));
		}
	}
	
	/// <summary>
	/// Returns null because the switch takes effect immediately with nothing to wait on.
	/// </summary>
	public Coroutine HardCut(CameraScript c) {
		if(c) {
			c.StartMoving();
		}
		ForceTo(c);
		return null;
	}
	
	/// <summary>
	/// Stops every script the layer was driving, clears any cross-fade, and sets the weight to 1,
	/// or to 0 when the layer is cleared.
	/// </summary>
	void ForceTo(CameraScript c) {
		if(current) {
			current.StopMoving();
		}
		
		if(crossFadeScript) {
			crossFadeScript.StopMoving();
		}
		
		current = c;
		crossfadeFrac = 0;
		crossFadeScript = null;
		fading = false;		
		weight = (c == null) ? 0 : 1;
	}
	
	IEnumerator CrossFadeScript(CameraScript c, float duration, EasingType easingType, bool useTimeScale) {
		fading = true;
		
		crossFadeScript = c;
		
		Timer timer = new Timer(duration, useTimeScale);
		while(timer) {
			// EasingType values without a case below, such as cosineWaveSmooth, keep the linear
			// progress.
			float easedValue = timer.progress;
			switch(easingType) {
			case EasingType.none: easedValue = timer.progress; break;
			case EasingType.easeIn: easedValue = EasingFunction.easeIn.Ease(timer.progress); break;
			case EasingType.easeOut: easedValue = EasingFunction.easeOut.Ease(timer.progress); break;
			case EasingType.easeInOut: easedValue = EasingFunction.easeInOut.Ease(timer.progress); break;
			case EasingType.easeInOutMild: easedValue = EasingFunction.easeInOutMild.Ease(timer.progress); break;
			}
			crossfadeFrac = easedValue;
			yield return null;
		}
		
		// Cleared before ForceTo so that ForceTo does not call StopMoving on the incoming script,
		// which becomes current.
		crossFadeScript = null;
		ForceTo(c);
	}
	
	IEnumerator FadeLayer(float w, float duration, bool useTimeScale) {
		fading = true;
		float from = weight;
		float to = w;
		
		Timer t = new Timer(duration, useTimeScale);
		while(t) {
			weight = Mathf.Lerp(from, to, t.progress);
			yield return null;
		}
		
		weight = w;
		fading = false;
		// A layer faded to zero is emptied, which stops its script.
		if(weight == 0) {
			ForceTo(null);
		}
	}
	
	public void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 fwd, ref Vector3 up, ref float fov) {
		// With no blend in progress only the current script writes the pose; with no script the
		// inputs pass through unchanged.
		if(crossfadeFrac == 0) {
			if(current) {
				current.GetPositionAndLookVector(ref pos, ref fwd, ref up);
				current.GetFieldOfView(ref fov);
			}
		}
		else {
			Vector3 cFadePos = pos;
			Vector3 cFadeFwd = fwd;
			Vector3 cFadeUp = up;
			float cFadeFOV = fov;
			if(current) {
				current.GetPositionAndLookVector(ref pos, ref fwd, ref up);
				current.GetFieldOfView(ref fov);
			}
			if(crossFadeScript) {
				crossFadeScript.GetPositionAndLookVector(ref cFadePos, ref cFadeFwd, ref cFadeUp);
				crossFadeScript.GetFieldOfView(ref cFadeFOV);
			}
			
			// Position blends linearly and direction vectors by slerp; at crossfadeFrac 0.25 the
			// position is 75% current and 25% incoming.
			pos = Vector3.Lerp(pos, cFadePos, crossfadeFrac);
			fwd = Vector3.Slerp(fwd, cFadeFwd, crossfadeFrac);
			up = Vector3.Slerp(up, cFadeUp, crossfadeFrac);
			
			fov = Mathf.Lerp(fov, cFadeFOV, crossfadeFrac);
		}
	}
}
