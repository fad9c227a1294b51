/*
 * Downloads localised billboard textures and caches them by identifier in a static dictionary that
 * every instance shares. Initialize waits for the parameters and takes the language from them. It
 * then works through imagesToLoad one item at a time, creating a transparent 2x2 placeholder
 * texture for each missing identifier and handing it to LoadImage, which downloads into that
 * texture and stores it. An instance that finds loading already set waits on loadingFinished
 * instead. DownloadSingleFile runs the same path for one image, and GetImage and
 * HasDownloadedImage read the cache.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class ExternalImages : Initializer {

	/// <summary>
	/// Prefix that GetAddress puts in front of every file name; it is replaced by the "language"
	/// parameter when that parameter comes back non-empty.
	/// </summary>
	public static string language = "us";
	/// <summary>
	/// In the editor, GetAddress overwrites this with a file URL to the data folder; on other
	/// platforms it keeps whatever was assigned, and an empty value makes addresses relative.
	/// </summary>
	public static string baseURL = string.Empty;
	public static string directory = "external/img/localised/billboards/";

	[System.Serializable]
	public class Image {
		public string identifier;
		public string fileName;
	}

	public List<Image> imagesToLoad = new List<Image>();
	
	/// <summary>
	/// Identifiers with a download in progress. LoadImage adds an identifier before downloading and
	/// removes it afterwards, and a second request for the same identifier waits on WaitForImage.
	/// </summary>
	public static List<string> downloading = new List<string>();

	private static Dictionary<string, Texture2D> images = new Dictionary<string, Texture2D>();
	
	public static bool loadingFinished = false;
	private static bool loading = false;

	/// <summary>
	/// Always reports true, so LevelInitialization counts this step as complete at once for
	/// progress; the loader still waits because it yields on the Initialize coroutine itself.
	/// </summary>
	public override bool finished {
		get {
			return true;
		}
	}

	public override IEnumerator Initialize() {

		if(loading) { // Other initializer is already dealing with this, nothing to do.
			yield return WaitUntilReady();
		} else {

			loading = true;
			yield return ParameterGetter.WaitForParameters();

			string newLang = ParameterGetter.GetParameter("language", language);
			if(!string.IsNullOrEmpty(newLang)) {
				language = ParameterGetter.GetParameter("language", language);
			} else {
				Debug.LogError("Could not retrieve language parameter! Defaulting to '" + language + "'");
			}

			// Items are taken from the front and removed only after their download coroutine ends,
			// so the list is empty when the loop exits; an identifier that is already cached is
			// skipped but still removed.
			while(imagesToLoad.Count > 0) {

				Image img = imagesToLoad[0];

				if(!images.ContainsKey(img.identifier)) {
					// The clear 2x2 texture gives callers something valid to draw until
					// LoadImageIntoTexture replaces its contents.
					Texture2D tex = new Texture2D(2,2,TextureFormat.ARGB32, false);
					tex.SetPixels(new Color[] {Color.clear, Color.clear, Color.clear, Color.clear});
					tex.wrapMode = TextureWrapMode.Clamp;
					tex.Apply();
					string address = ExternalImages.GetAddress(img.fileName);
					yield return Coroutines.Run(ExternalImages.LoadImage(img.identifier, tex, address));
				}

				imagesToLoad.RemoveAt(0);
			}

			//This is to correctly pass back the status of the loaded files to the initializer and cause the project to continue on once finished.
			loading = false;
		}

		loadingFinished = true;
		yield break;
	}

	private static IEnumerator LoadImage(string imageID, Texture2D img, string address) {
		yield return Coroutines.Run(LoadImage(imageID, img, address, false));
	}

	private static IEnumerator LoadImage(string imageID, Texture2D img, string address, bool reload) {

		if(downloading.Contains(imageID)) { // Won't prevent the same image being loaded more than once, so better off to wait until it loads.
			yield return WaitForImage(imageID);
		}

		// After a wait, this check finds the cached image and returns without a second download
		// unless reload is set.
		if(images.ContainsKey(imageID)) {

			if(!reload) {
				img = GetImage(imageID);
				yield break;
			} else {
				// Removing the entry first lets the Add at the end succeed, since Dictionary.Add
				// throws on a duplicate key.
				images.Remove(imageID);
			}
		}

		downloading.Add(imageID);
		DontDestroyOnLoad(img); // Stops Unity from destroying the image if it were previously attached to a gameobject.
		yield return Coroutines.Run(DownloadImage(img, address));
		downloading.Remove(imageID);
		// The texture is stored even when the download logged an error, so a failed image stays
		// cached as the clear placeholder and WaitImage loops for it can end.
		images.Add(imageID, img);
	}

	public static IEnumerator DownloadImage(Texture2D img, string address) {
		WWW www = new WWW(address);
		yield return www;
		// On error the texture is left untouched.
		if(!string.IsNullOrEmpty(www.error)) {
			Debug.LogError("EXTERNAL IMAGES: Error downloading image from: " + address + "\n" + www.error);
			yield break;
		}

		www.LoadImageIntoTexture(img);
	}

	public static string GetAddress(string filename)
	{
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			baseURL = "file://" + Application.dataPath + "/";
		}

		StringBuilder sourceURL = new StringBuilder();
		sourceURL.Append(baseURL);
		sourceURL.Append(directory);
		sourceURL.Append(language);
		sourceURL.Append(".");
		sourceURL.Append(filename);

		return sourceURL.ToString();
	}

	public static Texture2D GetImage(string imageID) {
		if(images.ContainsKey(imageID)) {
			return images[imageID];
		} else {
			Debug.LogWarning("Image " + imageID + " not loaded.");
			return null;
		}
	}
	
	public static Coroutine WaitUntilReady() { // Might called even when this initializer doesn't exist.
		return Coroutines.Run(Wait());
	}
	
	private static IEnumerator Wait() {
		while(!loadingFinished) {
			yield return null;
		}
	}
	
	public static Coroutine WaitForImage(string imageId) {
		return Coroutines.Run(WaitImage(imageId));
	}
	
	private static IEnumerator WaitImage(string id) {
		// Polls once per frame until the identifier is in the cache, and keeps polling for as long
		// as it is not.
		while(!images.ContainsKey(id)) {
			yield return null;
		}
	}

	public static Coroutine DownloadSingleFile(string identifier, string filename) {

		return Coroutines.Run(DoDownloadSingleFile(identifier, filename));
	}

	/// <summary>
	/// Unlike Initialize, this touches neither loading nor loadingFinished; if the identifier is
	/// already cached, it finishes right after reading the language.
	/// </summary>
	public static IEnumerator DoDownloadSingleFile(string identifier, string filename) {
		Debug.Log("Wait for params...");
		yield return ParameterGetter.WaitForParameters();

		string newLang = ParameterGetter.GetParameter("language", language);
		if(!string.IsNullOrEmpty(newLang)) {
			language = ParameterGetter.GetParameter("language", language);
		} else {
			Debug.LogError("Could not retrieve language parameter! Defaulting to '" + language + "'");
		}


		Image img = new Image();
		img.identifier = identifier;
		img.fileName = filename;

		if(!images.ContainsKey(img.identifier)) {
			Texture2D tex = new Texture2D(2,2,TextureFormat.ARGB32, false);
			tex.SetPixels(new Color[] {Color.clear, Color.clear, Color.clear, Color.clear});
			tex.wrapMode = TextureWrapMode.Clamp;
			tex.Apply();
			string address = GetAddress(img.fileName);
			yield return Coroutines.Run(LoadImage(img.identifier, tex, address));
		}
	}

	public static bool HasDownloadedImage(string identifier) {
		return images.ContainsKey(identifier);
	}

}
