/*
 * Plays AudioAsset clips through one AudioSource, scaling the volume by the asset's channel
 * volume, the asset's own volume and a per-player multiplier. PlayAsset copies the asset's
 * settings onto the source and moves the channel subscription, so channel volume changes rescale
 * playback; OnDestroy drops that subscription. Blast makes a temporary object at a position that
 * destroys itself once its clip ends. FadeVolume interpolates the per-player multiplier over time.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour {
	
	/// <summary>
	/// Packs both fade arguments because a coroutine started by name accepts a single argument.
	/// </summary>
	struct FadeInfo {
		public float targetValue;
		public float duration;
		
		public FadeInfo(float targetValue, float duration) {
			this.targetValue = targetValue;
			this.duration = duration;
		}
	}
	
	public const float playWithinRadius = 10;
	
	AudioAsset currentAsset;
	AudioSource _source;
	public float playerVolume {
		get { return desiredVolume; }
	}
	
	/// <summary>
	/// Looks up the AudioSource once and caches it, adding one if none is found.
	/// </summary>
	public AudioSource source {
		get {
			if(_source == null) {
				_source = gameObject.GetComponent<AudioSource>();
				if(_source == null) {
					_source = gameObject.AddComponent<AudioSource>();
				}
			}
			return _source;
		}
	}
	
	Transform _trans;
	Transform trans {
		get {
			if(_trans == null) {
				_trans = transform;
			}
			return _trans;
		}
	}
	
	public bool isPlaying {
		get { return source.isPlaying; } 
	}
	
	/// <summary>
	/// Called by the channel with its new volume; for example channel 0.5, player multiplier 1 and
	/// asset volume 0.8 give 0.4.
	/// </summary>
	void OnChannelVolumeChanged(float channelVolume) {
		source.volume = channelVolume * desiredVolume * currentAsset.desiredVolume;
	}
	
	/// <summary>
	/// Moves the volume subscription only when the channel differs, so the player stays subscribed
	/// to the channel of the asset it is playing.
	/// </summary>
	void CheckChannels(AudioAsset oldAsset, AudioAsset newAsset) {
		if(ChannelChanged(oldAsset, newAsset)) {
			if(oldAsset != null) {
				oldAsset.channel.UnsubscribeToVolumeChanges(OnChannelVolumeChanged);
			}
			
			if(newAsset != null) {
				newAsset.channel.SubscribeToVolumeChanges(OnChannelVolumeChanged);
			}
		}
	}
	
	/// <summary>
	/// The same asset, or both null, means no change; exactly one null means a change; otherwise
	/// the two channels are compared.
	/// </summary>
	bool ChannelChanged(AudioAsset a, AudioAsset b) {
		if(a == b) {
			return false;
		}
		else if(a == null || b == null) {
			return true;
		}
		else {
			return a.channel != b.channel;
		}
	}
	
	static Transform _cameraTrans;
	static Transform cameraTrans {
		get {
			if(_cameraTrans == null) {
				_cameraTrans = Camera.main.transform;
			}
			return _cameraTrans;
		}
	}
	
	public void PlayAsset(AudioAsset asset) { PlayAsset(asset, playerVolume); }
	public void PlayAsset(AudioAsset asset, float volumeMultiplier) { PlayAsset(asset, volumeMultiplier, 1); }
	public void PlayAsset(AudioAsset asset, float volumeMultiplier, float pitchMultiplier) {
		if(!CanPlayAt(asset, trans.position)) { return; }
		// Must run before currentAsset is replaced, because it needs the old asset to unsubscribe
		// from its channel.
		CheckChannels(currentAsset, asset);
		currentAsset = asset;
		desiredVolume = volumeMultiplier;
		source.clip = currentAsset.clip;
		source.volume = currentAsset.channel.GetVolume() * currentAsset.desiredVolume * desiredVolume;
		source.pitch = currentAsset.pitch * pitchMultiplier;
		source.dopplerLevel = currentAsset.dopplerLevel;
		source.priority = currentAsset.priority;
		source.spread = currentAsset.spread;
		source.minDistance = currentAsset.minDistance;
		source.maxDistance = currentAsset.maxDistance;
		// A source already set to a custom rolloff curve keeps it; otherwise the asset's mode is
		// applied.
		if(source.rolloffMode != AudioRolloffMode.Custom) {
			source.rolloffMode = currentAsset.rolloffMode;
		}
		source.Play();
	}
	
	public void Pause() {
		source.Pause();
	}
	
	public void Stop() {
		source.Stop();
	}
	
	void WaitAndDestroy() {
		StartCoroutine("_WaitAndDestroy");
	}
	
	/// <summary>
	/// Ends as soon as playback stops or the source has been given a different clip, then destroys
	/// the whole object.
	/// </summary>
	IEnumerator _WaitAndDestroy() {
		while(isPlaying && source.clip == currentAsset.clip) {
			yield return null;
		}
		
		Destroy(gameObject);
	}
	
	void OnDestroy() {
		if(currentAsset != null) {
			currentAsset.channel.UnsubscribeToVolumeChanges(OnChannelVolumeChanged);
		}
	}
	
	public static AudioPlayer Blast(AudioAsset asset, Vector3 position) { return Blast(asset, position, 1); }
	public static AudioPlayer Blast(AudioAsset asset, Vector3 position, float volumeMultiplier) { return Blast(asset, position, volumeMultiplier, 1); }
	public static AudioPlayer Blast(AudioAsset asset, Vector3 position, float volumeMultiplier, float pitchMultiplier) {
		if(!CanPlayAt(asset, position)) { return null; }
		GameObject go = new GameObject("SoundBlast");
		go.transform.position = position;
		AudioPlayer player = go.AddComponent<AudioPlayer>();
		player.PlayAsset(asset, volumeMultiplier, pitchMultiplier);
		player.WaitAndDestroy();
		return player;
	}
	
	float desiredVolume = 1;
	/// <summary>
	/// Started by name so that StopCoroutine can cancel an earlier fade before the new one begins;
	/// the latest call wins.
	/// </summary>
	public Coroutine FadeVolume(float to, float duration) {
		StopCoroutine("_FadeVolume");
		return StartCoroutine("_FadeVolume", new FadeInfo(to, duration));
	}
	
	/// <summary>
	/// Fades from the multiplier in effect at the start, then sets the exact target after the timer
	/// ends so the last frame's interpolation does not linger.
	/// </summary>
	IEnumerator _FadeVolume(FadeInfo info) {
		float start = desiredVolume;
		
		Timer t = new Timer(info.duration, true);
		while(t) {
			SetVolume(Mathf.Lerp(start, info.targetValue, t.progress));
			yield return null;
		}
		
		SetVolume(info.targetValue);
	}
	
	/// <summary>
	/// Before any asset has played, only the multiplier is stored and the source volume is left
	/// alone.
	/// </summary>
	public void SetVolume(float volume) {
		desiredVolume = volume;
		if(currentAsset != null)
			source.volume = currentAsset.channel.GetVolume() * currentAsset.desiredVolume * desiredVolume;
	}
	
	static bool CanPlayAt(AudioAsset asset, Vector3 pos) {
		return true;
	}
}
