using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slows or speeds game time by the product of its owners' modifiers.
/// </summary>
public static class TimeManager {
	static Dictionary<Object, float> modifiers = new Dictionary<Object, float>();
	// Time.timeScale as it was before the first modifier (DifficultyGUI sets it directly).
	static float baseScale = 1;

	// Replaces the owner's earlier modifier.
	public static void AddTimeModifier(Object owner, float scale) {
		if (modifiers.Count == 0) {
			baseScale = Time.timeScale;
			Coroutines.Run(DropDestroyedOwners());
		}
		modifiers[owner] = scale;
		Apply();
	}

	public static void RemoveTimeModifier(Object owner) {
		if (modifiers.Remove(owner)) {
			Apply();
		}
	}

	static void Apply() {
		float scale = baseScale;
		foreach (float modifier in modifiers.Values) {
			scale *= modifier;
		}
		Time.timeScale = scale;
	}

	// An owner destroyed with its modifier on (a scene loaded while paused) no longer holds time back. Its first step runs
	// before the first modifier is in, so it waits a frame before it looks.
	static IEnumerator DropDestroyedOwners() {
		do {
			yield return null;
			List<Object> destroyed = new List<Object>();
			foreach (Object owner in modifiers.Keys) {
				if (owner == null) {
					destroyed.Add(owner);
				}
			}
			foreach (Object owner in destroyed) {
				RemoveTimeModifier(owner);
			}
		} while (modifiers.Count > 0);
	}
}
