/*
 * Plays a randomly chosen name from clipNames. The name is resolved through the ManagedAudio
 * component found by its tag, and the clip is played on audioPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSounds : MonoBehaviour
{

	public AudioPlayer audioPlayer;
	public string[] clipNames;
	public List<AudioAsset> clips = new List<AudioAsset>();

	ManagedAudio _managedAudio;
	ManagedAudio managedAudio
	{
		get
		{
			return _managedAudio ?? (_managedAudio = Hierarchy.GetComponentWithTag<ManagedAudio>("ManagedAudio"));
		}
	}

	public void PlaySound()
	{
		string clipName = (string)Arrays.PickRandom((System.Array)clipNames);
		AudioAsset clip = managedAudio.GetClip(clipName);

		// A null clip is skipped silently.
		if(clip != null)
		{
			audioPlayer.PlayAsset(clip);
		}
	}

}
