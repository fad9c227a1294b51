/*
 * Shows a blinking "TAP TAP TAP!!" label while the child BindingGame reports inBindProper. A
 * polling coroutine starts or stops the blink coroutine and sets enabled, which gates OnGUI. The
 * blink coroutine writes hintAlpha, which OnGUI reads.
 */
using System.Collections;
using UnityEngine;

public class BindingGameHints : MonoBehaviour {
    private BindingGame _bindingGame;

    public GUIStyleAsset styleAsset;

	private float hintAlpha;

	private BindingGame bindingGame {
		get {
			// Looked up once, on first use, and cached.
			return _bindingGame ?? (_bindingGame = GetComponentInChildren<BindingGame>());
		}
	}

	private void Start() {
		StartCoroutine("CheckGame");
	}

	private IEnumerator CheckGame() {
		while (true) {
			bool inProgress = bindingGame.inBindProper;
			// enabled still holds last frame's value here, so this fires only on the frame the
			// bind begins; this coroutine keeps running while the component is disabled.
			if (inProgress && !enabled) {
				StartCoroutine("DisplayHints");
			} else if (!enabled) {
				StopCoroutine("DisplayHints");
				hintAlpha = 0f;
			}

			enabled = bindingGame.inBindProper;

			yield return null;
		}
	}

	private IEnumerator DisplayHints() {
		hintAlpha = 0f;

		// Each blink is three timer phases, 0.05 + 0.25 + 0.05 = 0.35, then repeats.
		while (true) {

			hintAlpha = 0f;


			var t = new Timer(0.05f);
			while (t) {
				hintAlpha = t.progress;
				yield return null;
			}
			hintAlpha = 1f;

			t = new Timer(0.25f);
			while (t) {
				yield return null;
			}

			t = new Timer(0.05f);
			while (t) {
				hintAlpha = 1f - t.progress;
				yield return null;
			}
			hintAlpha = 0f;
		}
	}

	private void OnGUI() {
		var backupColor = GUI.color;
		var c = backupColor;
		c.a = hintAlpha;
		GUI.color = c;

		var rect = Master2D.Rectangle("BindingGameBox");
		GUI.Label(rect, "TAP TAP TAP!!", styleAsset.guiStyle);

		// Restoring the colour keeps later GUI drawing opaque.
		GUI.color = backupColor;
	}
}
