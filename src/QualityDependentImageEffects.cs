/*
 * Enables only the image effects listed for the current quality level and disables the rest of
 * allEffects, reapplying on every GameSettings quality change.
 */
using System;
using System.Collections.Generic;
using SLinq;
using UnityEngine;

public class QualityDependentImageEffects : MonoBehaviour {
	[Serializable]
	public class SupportedEffects {
		public GameSettings.Quality quality;
		public MonoBehaviour[] supportedEffects;
	}
	
	public SupportedEffects[] supportedEffects;
	public MonoBehaviour[] allEffects;
	
	private Dictionary<GameSettings.Quality, MonoBehaviour[]> supportedEffectsDict;
	
	private void Awake() {
		// Built in Awake so it exists before Start subscribes and runs the handler.
		supportedEffectsDict = supportedEffects.ToDictionary(se => se.quality, se => se.supportedEffects);
	}
	
	private void Start() {
		GameSettings.onQualityChanged.Subscribe(OnQualityChanged);
		
		OnQualityChanged(GameSettings.quality);
	}
	
	private void OnQualityChanged(GameSettings.Quality quality) {
		// A quality with no entry leaves every effect as it was.
		if (!supportedEffectsDict.ContainsKey(quality)) {
			return;
		}
		
		foreach (var effect in allEffects) {
			effect.enabled = supportedEffectsDict[quality].Contains(effect);
		}
	}
	
	private void OnDestroy() {
		// Unsubscribing stops the event from calling this destroyed component.
		GameSettings.onQualityChanged.Unsubscribe(OnQualityChanged);
	}
}
