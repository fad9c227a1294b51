/*
 * Plays the assigned asset through the assigned AudioPlayer when the object starts.
 */
using UnityEngine;

public class PlayAmbient : MonoBehaviour {
	public AudioPlayer audioPlayer;
	public AudioAsset audioAsset;
	
	void Start () {
		audioPlayer.PlayAsset(audioAsset);
	}
	
	public void FadeIn(float to, float duration) {
		
	}
}
