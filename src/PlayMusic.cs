/*
 * After an optional delay, starts the assigned music asset: BLEND fades it in alongside whatever
 * is playing, while CROSSFADE also fades out every other track.
 */
using UnityEngine;
using System.Collections;

public class PlayMusic : MonoBehaviour {
	public enum Mode {
		CROSSFADE, BLEND
	}
	
	public Mode mode;
	public AudioAsset asset;
	public float delay = 0;
	public float volume = 1;
	public float fadeDuration = 1;
	
	IEnumerator Start() {
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		
		if(mode == Mode.BLEND) {
			Music.FadeAsset(asset, volume, fadeDuration);
		}
		else if(mode == Mode.CROSSFADE) {
			Music.CrossFadeMusic(asset, volume, fadeDuration);
		}
	}
}
