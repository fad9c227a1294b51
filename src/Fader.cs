using System.Collections;
using UnityEngine;

/// <summary>
/// Darkens the 3D view. Nothing renders 3D here: it keeps the darkness (0..1) and its timing.
/// </summary>
public static class Fader {
	static float darkness;
	// Counts fades, so a new fade, Maxxed or Clear ends the one running.
	static int fade;

	// From the current darkness to clear; the coroutine ends with the fade.
	public static Coroutine FadeIn(float seconds) {
		return FadeTo(0, seconds);
	}

	// From the current darkness to black.
	public static Coroutine FadeOut(float seconds) {
		return FadeTo(1, seconds);
	}

	// Black at once.
	public static void Maxxed() {
		fade++;
		darkness = 1;
	}

	// Clear at once.
	public static void Clear() {
		fade++;
		darkness = 0;
	}

	static Coroutine FadeTo(float to, float seconds) {
		return Coroutines.Run(DoFade(++fade, to, seconds));
	}

	// Real time, so slow motion does not drag the fade out.
	static IEnumerator DoFade(int id, float to, float seconds) {
		float from = darkness;
		Timer t = new Timer(seconds, true);
		while (t && id == fade) {
			darkness = Mathf.Lerp(from, to, t.progress);
			yield return null;
		}
		if (id == fade) {
			darkness = to;
		}
	}
}
