/*
 * Keeps one Channel component per Identifier, created by the static constructor on a persistent
 * GameObject, and gives each a volume that audio players subscribe to. Any caller can register a
 * volume modifier keyed by an object; the channel volume is the smallest registered modifier, or 1
 * when none remain. Listeners are notified only when that value actually changes. FadeVolume
 * interpolates one caller's modifier over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class Channel : MonoBehaviour {
	public enum Identifier : int {
		MUSIC, SFX, INTERFACE, VOICES
	}
	
	static Dictionary<Identifier, Channel> channelMap;

	static Channel() {
		InitChannelMap();
	}
	
	static GameObject _go;
	public static GameObject go {
		get {
			if(_go == null) {
				_go = new GameObject("Audio Channels");
				DontDestroyOnLoad(_go);
			}
			return _go;
		}
	}
	
	static void InitChannelMap() {
		channelMap = new Dictionary<Identifier, Channel>();
		Type idType = typeof(Identifier);
		Array vals = Enum.GetValues(idType);
		// Enum values unbox to int here and are turned back into Identifier for the dictionary
		// key.
		foreach(int val in vals) {
			Channel c = go.AddComponent<Channel>();
			Identifier id = (Identifier) Enum.ToObject(idType, val);
			channelMap.Add(id, c);
		}
	}
	
	List<Action<float>> volumeListeners = new List<Action<float>>();
	
	protected float volume = 1;

	public static Channel GetChannel(Channel.Identifier channel) {
		// Every Identifier is filled in at static construction, so any defined value is found.
		return channelMap[channel];
	}

	public float GetVolume() {
		return volume;
	}
	
	protected struct FadeData {
		public float volume;
		public float duration;
		public UnityEngine.Object caller;
		
		public FadeData(UnityEngine.Object caller, float volume, float duration) {
			this.caller = caller;
			this.volume = volume;
			this.duration = duration;
		}
	}
	
	public Coroutine FadeVolume(UnityEngine.Object caller, float toVolume, float duration)
	{
		StopCoroutine("_FadeVolume");
		return StartCoroutine("_FadeVolume", new FadeData(caller, toVolume, duration));
	}
	
	Dictionary<UnityEngine.Object, float> volumeModifiers = new Dictionary<UnityEngine.Object, float>();
	
	/// <summary>
	/// Starts from the current channel volume, which can differ from this caller's own earlier
	/// modifier when another modifier is lower.
	/// </summary>
	IEnumerator _FadeVolume(FadeData fade) {
		float src = volume;
		Timer t = new Timer(fade.duration, true);
		while(t) {
			AddVolumeModifier(fade.caller, Mathf.Lerp(src, fade.volume, t.progress));
			yield return null;
		}
		
		AddVolumeModifier(fade.caller, fade.volume);
	}
	
	public void AddVolumeModifier(UnityEngine.Object caller, float modifier) {
		if(volumeModifiers.ContainsKey(caller)) {
			volumeModifiers[caller] = modifier;
		}
		else {
			volumeModifiers.Add(caller, modifier);
		}
		AdjustChannelVolume();
	}
	
	public bool RemoveVolumeModifier(UnityEngine.Object caller) {
		if(volumeModifiers.Remove(caller)) {
			AdjustChannelVolume();
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// For example modifiers 0.5 and 0.8 give 0.5; removing the 0.5 raises the volume to 0.8.
	/// </summary>
	void AdjustChannelVolume() {
		float newVolume;
		if(volumeModifiers.Count == 0) {
			newVolume = 1;
		}
		else {
			newVolume = Mathf.Infinity;
			foreach(var pair in volumeModifiers) {
				newVolume = Mathf.Min(pair.Value, newVolume);
			}
		}
		
		if(volume != newVolume) {
			volume = newVolume;
			NotifyVolumeChange(volume);
		}
	}
	
	/// <summary>
	/// Returns false and adds nothing when the callback is already registered.
	/// </summary>
	public bool SubscribeToVolumeChanges(Action<float> callback) {
		bool notSubscribed = !volumeListeners.Contains(callback);
		if(notSubscribed) {
			volumeListeners.Add(callback);
		}
		return notSubscribed;
	}
	
	public bool UnsubscribeToVolumeChanges(Action<float> callback) {
		return volumeListeners.Remove(callback);
	}
	
	public void NotifyVolumeChange(float newVolume) {
		// Walking from the end lets null entries be removed in place without skipping the others.
		for(int i = volumeListeners.Count - 1; i >= 0; i--) {
			var listener = volumeListeners[i];
			if(listener == null) {
				volumeListeners.RemoveAt(i);
			}
			else {
				listener(newVolume);
			}
		}
	}
}
