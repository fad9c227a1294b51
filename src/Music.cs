/*
 * Manages looping music through a lazily created, persistent singleton that owns one AudioPlayer
 * per asset. FadeAsset creates a player at zero volume when needed and fades it, CrossFadeMusic
 * and FadeOutAll queue assets in cleanupList, and CleanUp starts a fade-out-and-destroy coroutine
 * for each queued entry.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Music : MonoBehaviour {
	static Music _instance;
	static Music instance {
		get {
			if(_instance == null) {
				_instance = SetupMusic();
			}
			return _instance;
		}
	}
	
	static Music SetupMusic() {
		GameObject go = new GameObject("Music Control");
		Music m = go.AddComponent<Music>();
		DontDestroyOnLoad(go);
		return m;
	}
	
	Dictionary<AudioAsset, AudioPlayer> playing = new Dictionary<AudioAsset, AudioPlayer>();
	
	Dictionary<AudioAsset, float> cleanupList = new Dictionary<AudioAsset, float>();
	
	AudioPlayer CreatePlayer(string identifier) {
		var go = new GameObject(string.Format("Audio Player: {0}",identifier));
		go.transform.parent = transform;
		AudioPlayer player = go.AddComponent<AudioPlayer>();
		player.source.loop = true;
		return player;
	}
	
	public static Coroutine CrossFadeMusic(AudioAsset asset, float volume, float duration) {
		return instance._CrossFadeMusic(asset, volume, duration);
	}
	
	Coroutine _CrossFadeMusic(AudioAsset asset, float volume, float duration) {
		foreach(var pair in playing) {
			// Every asset other than the target is faded out over the same duration as the
			// fade-in.
			if(pair.Key != asset) {
				cleanupList.Add(pair.Key, duration);
			}
		}
		
		CleanUp();
		return FadeAsset(asset, volume, duration);
	}
	
	public static Coroutine FadeOutAll(float duration) {
		return instance._FadeOutAll(duration);
	}
	
	Coroutine _FadeOutAll(float duration) {
		foreach(var pair in playing) {
			cleanupList.Add(pair.Key, duration);
		}
		return CleanUp();
	}
	
	/// <summary>
	/// Returns the coroutine with the longest duration so callers can wait for the whole cleanup;
	/// null when nothing was queued.
	/// </summary>
	Coroutine CleanUp() {
		Coroutine rval = null;
		float longestDuration = float.NegativeInfinity;
		foreach(var v in cleanupList) {
			var coroutine = StartCoroutine(FadeOutAndStop(v.Key, v.Value));
			if(v.Value > longestDuration) {
				rval = coroutine;
				longestDuration = v.Value;
			}
		}
		
		cleanupList.Clear();
		
		return rval;
	}
	
	/* Fade in a music asset or fade out an already playing music asset.
	 * To fade out just pass in the asset that is currently playing.
	 */
	public static Coroutine FadeAsset(AudioAsset asset, float volume, float duration) {
		return instance._FadeAsset(asset, volume, duration);
	}
	
	Coroutine _FadeAsset(AudioAsset asset, float volume, float duration) {
		if(asset == null) {
			// A null asset only waits out the duration, so callers still get something to yield
			// on.
			Timer t = new Timer(duration, true);
			return t.Wait();
		}
		
		AudioPlayer player = null;
		
		if(playing.ContainsKey(asset)) {
			player = playing[asset];
		}
		else {
			player = CreatePlayer(asset.name);
			// New players start silent and looping, so the following fade brings them in.
			player.PlayAsset(asset, 0);
			playing.Add(asset, player);
		}
		return player.FadeVolume(volume, duration);
	}
	
	IEnumerator FadeOutAndStop(AudioAsset asset, float duration) {
		// The fade is requested while the asset is still in playing, then the entry is removed so
		// a later FadeAsset for the same asset builds a fresh player.
		var fade = FadeAsset(asset, 0, duration);
		var player = playing[asset];
		player.name = player.name + " (Removing)";
		playing.Remove(asset);
		yield return fade;
		Destroy(player.gameObject);
	}
}
