using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slows or speeds game time by the product of its owners' modifiers.
/// </summary>
public static class TimeManager {
	static Dictionary<Object, float> modifiers = new Dictionary<Object, float>();
	// The scale the modifiers apply to: Time.timeScale as others last wrote it (DifficultyGUI sets it directly).
	static float baseScale = 1;
	// The scale Apply last set; any other value found in Time.timeScale was written directly.
	static float appliedScale = 1;

	// Replaces the owner's earlier modifier.
	public static void AddTimeModifier(Object owner, float scale) {
		if (modifiers.Count == 0) {
			Coroutines.Run(DropDestroyedOwners());
		}
		TakeDirectScale();
		modifiers[owner] = scale;
		Apply();
	}

	public static void RemoveTimeModifier(Object owner) {
		TakeDirectScale();
		if (modifiers.Remove(owner)) {
			Apply();
		}
	}

	static void TakeDirectScale() {
		if (modifiers.Count == 0 || Time.timeScale != appliedScale) {
			baseScale = Time.timeScale;
		}
	}

	static void Apply() {
		float scale = baseScale;
		foreach (float modifier in modifiers.Values) {
			scale *= modifier;
		}
		Time.timeScale = appliedScale = scale;
	}

	// A scale written directly while modifiers are on becomes the new base, with the modifiers kept on top. An owner
	// destroyed with its modifier on (a scene loaded while paused) no longer holds time back. Its first step runs before
	// the first modifier is in, so it waits a frame before it looks.
	static IEnumerator DropDestroyedOwners() {
		do {
			yield return null;
			if (Time.timeScale != appliedScale) {
				TakeDirectScale();
				Apply();
			}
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
