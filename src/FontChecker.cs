/*
 * Decides from a fonts config whether the current language's font is supported; if it is not,
 * every listed GUIStyleAsset is switched to swapFont with its size scaled by scaleFactor.
 * Initialize first reverts all assets so that repeated swaps never compound, then reads the
 * boolean stored under the language code. The static instance and fontSupported let ModifyStyle
 * apply the same swap to text styles outside the asset list, and OnDestroy reverts the assets
 * again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class FontChecker : Initializer {

	public Font [] originalFonts;
	public Font swapFont;

	/// <summary>
	/// Example: a font size of 15 becomes RoundToInt(19.005) = 19.
	/// </summary>
	public float scaleFactor = 1.267f;

	public List<GUIStyleAsset> styleAssets = new List<GUIStyleAsset> ();

	private bool _finished = false;

	private SimpleConfigReader configReader;

	public static FontChecker instance;
	public static bool fontSupported = true;

	public override bool finished {
		get {
			return _finished;
		}
	}

	void Awake () {
		DontDestroyOnLoad(gameObject);
		instance = this;
	}

	public override System.Collections.IEnumerator Initialize () {

		configReader = new SimpleConfigReader("fonts.json.txt");
		yield return configReader.WaitForData();

		RevertFonts ();
		
		SimpleConfigReader.Data data = configReader.data;
		string languageCode = ParameterGetter.GetParameter("language", "us");

		// A language code missing from the config reads as false, so that language's fonts get
		// swapped.
		fontSupported = data.Read<bool> (languageCode,false);
		
		if(fontSupported == false) {
			SwapFonts ();
		}
		
		yield return null;
		_finished = true;
	}

	void RevertFonts () {

		foreach(GUIStyleAsset export in styleAssets) {
			export.Revert();
		}
	}

	void SwapFonts () {
		foreach(GUIStyleAsset export in styleAssets) {
			export.guiStyle.font = swapFont;
			int newFontSize = Mathf.RoundToInt(export.guiStyle.fontSize * scaleFactor);
			export.guiStyle.fontSize = newFontSize;
		}
	}

	public static void ModifyStyle(TextGeneratorNew.StyleInfo style) {
		if (fontSupported) return;

		// Relies on Awake having set instance; only styles that use one of originalFonts are
		// changed.
		if(instance.originalFonts.Contains(style.font)) {
			style.font = instance.swapFont;
			int newFontSize = Mathf.RoundToInt(style.fontSize * instance.scaleFactor);
			style.fontSize = newFontSize;
		}
	}

	public static void ModifyStyle(GUIStyle style) {
		if (fontSupported) return;

	}

	void OnDestroy() {
		foreach(GUIStyleAsset export in styleAssets) {
			export.Revert();
		}
	}

}
