/*
 * Plays a named sequence of camera shots through the tagged CameraControl, registering itself with
 * CutsceneManager at Start so it can be found by cutsceneName. Play runs PlayImpl as a coroutine
 * that hard-cuts or crossfades to each shot, launches the black fade-in or fade-out coroutines a
 * shot asks for, and waits out its duration. After the last shot the camera is returned to no
 * script. StopCutscene stops these coroutines by name and hard-cuts away on the current shot's
 * layer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cutscene : MonoBehaviour
{
	public List<CameraShot> shots;
	public string cutsceneName;
	
	public float fadeOutTime = .2f;
	
	public bool CrossfadeOut;
	
	/// <summary>
	/// Index of the shot PlayImpl is on, so StopCutscene knows which layer to cut on.
	/// </summary>
	int currentShot;
	
	void Start ()
	{
		CutsceneManager.Register(this);
	}
	
	public Coroutine Play()
	{
		// Started by string name so StopCoroutine("PlayImpl") in StopCutscene can stop it.
		return StartCoroutine("PlayImpl");
	}
	
	public void StopCutscene()
	{
		StopCoroutine("PlayImpl");
		CameraControl control = Hierarchy.GetComponentWithTag<CameraControl>("CameraControl");
		control.HardCut(null, shots[currentShot].layer);
		
		StopCoroutine("FadeInKaas");
		StopCoroutine("FadeOutKaas");
	}
	
	IEnumerator PlayImpl()
	{
		CameraControl control = Hierarchy.GetComponentWithTag<CameraControl>("CameraControl");
		
		for (int i = 0; i < shots.Count; i++)
		{
			currentShot = i;
			TargetedCameraScript script = shots[i].cameraScript;
			
			if (shots[i].cutType == CameraCutType.hardcut)
			{
				if (shots[i].startOnBlack)
				{
					StartCoroutine("FadeInKaas", shots[i]);
				}
				
				yield return control.HardCut(script, shots[i].layer);
			}
			else
			{
				yield return control.CrossFade(script, shots[i].cutDuration, shots[i].layer, shots[i].easingType, true);
			}
			
			if (shots[i].endOnBlack)
			{
				StartCoroutine("FadeOutKaas", shots[i]);			
			}		
			
			yield return new WaitForSeconds(shots[i].shotDuration);
			
			if(i == shots.Count - 1)
			{
				// Not yielded, so the coroutine ends without waiting for the final crossfade.
				if(CrossfadeOut) control.CrossFade(null, fadeOutTime, shots[i].layer); else control.HardCut(null, shots[i].layer);
			}
		}
	}
	
	IEnumerator FadeInKaas(CameraShot shot) {
		float blackTime = shot.blackTimeStart;
		float fadeTime = shot.fadeTimeStart;
		
		Fader.Maxxed();
		FaderOnGUI.Maxxed();
		yield return new WaitForSeconds(blackTime);
		
		Fader.FadeIn(fadeTime);
		FaderOnGUI.FadeIn(fadeTime);
	}
	
	IEnumerator FadeOutKaas(CameraShot shot) {
		float blackTime = shot.blackTimeEnd;
		float fadeTime = shot.fadeTimeEnd;
		float shotDuration = shot.shotDuration;
		// Example: shotDuration 5, blackTimeEnd 1 and fadeTimeEnd 0.5 wait 3.5 s, fade over
		// 0.5 s, then hold black.
		float waitTime = shotDuration - blackTime - fadeTime;
		
		Timer t = new Timer(waitTime);
		while (t) yield return null;
		
		Fader.FadeOut(fadeTime);
		FaderOnGUI.FadeOut(fadeTime);		
		t = new Timer(fadeTime);
		while (t) yield return null;
		
		Fader.Maxxed();
		FaderOnGUI.Maxxed();
	}
}
