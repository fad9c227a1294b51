using System.Collections;
using UnityEngine;

/// <summary>
/// A black overlay over all GUI, faded on real time so it runs while paused.
/// </summary>
public static class FaderOnGUI {
	class Overlay : MonoBehaviour {
		Texture2D black;

		void OnGUI() {
			if (alpha <= 0) {
				return;
			}
			if (black == null) {
				black = new Texture2D(1, 1);
				black.name = "black";
				black.SetPixels(new Color[] { Color.black });
				black.Apply();
			}
			GUI.depth = -1000;
			GUI.color = new Color(1, 1, 1, alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
		}
	}

	static Overlay overlay;
	static float alpha;
	// Counts fades, so a new fade, Maxxed or Clear ends the one running.
	static int fade;

	// From the current alpha to clear; the coroutine ends with the fade.
	public static Coroutine FadeIn(float seconds) {
		return FadeTo(0, seconds);
	}

	// From the current alpha to black.
	public static Coroutine FadeOut(float seconds) {
		return FadeTo(1, seconds);
	}

	public static Coroutine FadeTo(float to, float seconds) {
		return Show().StartCoroutine(DoFade(++fade, to, seconds));
	}

	// Black at once.
	public static void Maxxed() {
		Show();
		fade++;
		alpha = 1;
	}

	// Clear at once.
	public static void Clear() {
		fade++;
		alpha = 0;
	}

	// The overlay belongs to the scene that made it, so a scene that does not fade in (the loading screen) starts clear;
	// the next fade makes it again.
	static Overlay Show() {
		if (overlay == null) {
			GameObject go = new GameObject("FaderOnGUI");
			overlay = go.AddComponent<Overlay>();
		}
		return overlay;
	}

	static IEnumerator DoFade(int id, float to, float seconds) {
		float from = alpha;
		Timer t = new Timer(seconds, true);
		while (t && id == fade) {
			alpha = Mathf.Lerp(from, to, t.progress);
			yield return null;
		}
		if (id == fade) {
			alpha = to;
		}
	}
}
