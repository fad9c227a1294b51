/*
 * Loads JSON dictionaries for the active language and hands out one Translator per subject and
 * language, cached in a static dictionary. A Translator requested for the first time comes back at
 * once as an empty mirror, and a background download later fills that same object through
 * LoadDictionary. runCount counts downloads in flight, and WaitForTranslator waits until it
 * reaches zero. Initialize reads the language parameter, requests each preload subject and waits
 * for those downloads; a second instance waits on loadingFinished instead.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Localization : Initializer{

	public static string language = "us";
	public static string directory = "load/dictionary";
	public static string fileExtension = ".json.txt";

	/// <summary>
	/// Valid JSON with an empty dictionary, so Translate returns every word unchanged until real
	/// data arrives.
	/// </summary>
	public const string mirrorFile = "{\"language\":\"mirror\",\"subject\":\"mirror\",\"dictionary\":{}}";

	private bool _finished = false;
	public string[] preloadFiles = new string[] {"localization"};
	private static int runCount = 0;

	private static Dictionary<string, Translator> translators = new Dictionary<string, Translator>();
	private static List<AssetBundle> cleanupList = new List<AssetBundle>();

	private static Translator _mirror = null;
	/// <summary>
	/// Built lazily on first use, with the name "mirror".
	/// </summary>
	private static Translator mirror {
		get {
			if(_mirror == null) {
				_mirror = new Translator(mirrorFile, "mirror");
			}
			return _mirror;
		}
	}

	public static bool loadingFinished = false;
	private static bool loading = false;

	// Make sure to cleanup any bundle associated data on shutdown
	// Otherwise the player will crash with Unity build, but work fine in the editor.
	void OnApplicationQuit() {
		foreach(AssetBundle bundle in cleanupList)
			bundle.Unload(false);
	}

	private static IEnumerator WaitForTranslatorImpl() {
		while(runCount > 0) {
			yield return null;
		}
	}

	public static Coroutine WaitForTranslator() {
		return Coroutines.Run(WaitForTranslatorImpl());
	}

	private static IEnumerator Download(Translator t, string address) {
		WWW www = new WWW(address);
		// Incremented after the request is created and decremented once it is done, failed or not,
		// so WaitForTranslator stops waiting even when a download fails.
		runCount++;

		// Debug
		float waitTime = 3f;
		Timer timer = new Timer(waitTime);
		float startTime = Time.timeSinceLevelLoad;

		while(!www.isDone) {
			// While the request is pending, this logs the elapsed time and progress every 3
			// seconds.
			if(timer.expired) {

				float timeNow = Time.timeSinceLevelLoad;
				float elapsed = timeNow - startTime;
				Debug.Log("Busy downloading translator from '" + address + "' for " + elapsed + " second(s)... Progress: " + www.progress);
				timer = new Timer(waitTime);
			}
			yield return null;
		}

		runCount--;

		if(!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("Error downloading translator from: " + address + "\n" + www.error);
			yield break;
		}

		// Fills the existing Translator in place; text that is not valid makes LoadDictionary
		// throw inside this coroutine.
		t.LoadDictionary(www.text, address);
	}

	private static Translator AttemptDownload(string subject, string language, string key) {

		string address = GetAddress(subject, language);
		// A placeholder named after the address, registered before the download starts so that
		// later requests for the same key get this same object.
		Translator result = new Translator(mirrorFile, address);
		if(translators.ContainsKey(key)){
			translators[key] = result;
		}else{
			translators.Add(key, result);
		}
		
		Coroutines.Run(Download(result, address));
		
		return result;
	}

	private static string GetAddress(string subject, string language) {
		
		StringBuilder builder = new StringBuilder();

		// The editor and desktop players read local files: language "us" and subject
		// "localization" give "external/text/us.localization.json.txt" under the data folder.
		// Other platforms request directory with only the language in the query, so the subject is
		// not part of that address.
		if(Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer) {
			builder.Append("file://");
			builder.Append(Application.dataPath);
			builder.Append("/external/text/");
			builder.Append(language);
			builder.Append(".");
			builder.Append(subject);
			builder.Append(fileExtension);
		} else { // This is the normal game build.
			builder.Append(directory);
			builder.Append("?language=");
			builder.Append(language);
		}

		return builder.ToString();
	}

	public static Translator GetTranslator() {
		return GetTranslator("localization");
	}

	public static Translator GetTranslator(string subject) {
		StringBuilder builder = new StringBuilder(subject);
		builder.Append("_");
		builder.Append(language);
		// Example: subject "localization" with language "us" gives the key "localization_us". A
		// later change of language produces new keys, so translators for the old language stay
		// cached.
		string key = builder.ToString();
		
		if(translators.ContainsKey(key))
			return translators[key];
		
		return AttemptDownload(subject, language, key);
	}

	public override bool finished {
		get {
			return _finished;
		}
	}

	public override IEnumerator Initialize () {

		if(loading) { // Other initializer is already dealing with this, nothing to do.
			yield return WaitUntilReady();
		} else {

			loading = true;
			yield return ParameterGetter.WaitForParameters();

			Debug.Log("Parameters done!");

			string newLang = ParameterGetter.GetParameter("language", language);
			if(!string.IsNullOrEmpty(newLang)) {
				language = ParameterGetter.GetParameter("language", language);
			} else {
				Debug.LogError("Could not retrieve language parameter! Defaulting to '" + language + "'");
			}

			foreach(string subject in preloadFiles) {
				// The return values are dropped; these calls only register the translators and
				// start their downloads.
				GetTranslator(subject);
			}

			//This is to correctly pass back the status of the translator to the initializer and cause the project to continue on once finIshed.
			yield return WaitForTranslator();
			loading = false;
		}

		loadingFinished = true;

		yield break;
	}

	private static Coroutine WaitUntilReady() {
		return Coroutines.Run(Wait());
	}
	
	private static IEnumerator Wait() {
		while(!loadingFinished) {
			yield return null;
		}
	}
}
