using UnityEngine;

/// <summary>
/// A sound clip with the playback settings and channel it is played with.
/// </summary>
public class AudioAsset : ScriptableObject {
	public AudioClip clip;
	public Channel.Identifier channelId = Channel.Identifier.SFX;
	public float desiredVolume = 1;
	public float pitch = 1;
	public float dopplerLevel = 1;
	public float spread = 0;
	public float minDistance = 1;
	public float maxDistance = 500;
	public int priority = 128;
	public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

	public Channel channel {
		get { return Channel.GetChannel(channelId); }
	}
}
