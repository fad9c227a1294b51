// Stand-in for Unity's WWW and WWWForm: real HTTP (HttpClient) or file:// reads in the background; relative urls resolve against Application.absoluteURL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine;

public class WWWForm {
	readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
	public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
	public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value))));
	public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
}

public class WWW : IDisposable {
	static readonly HttpClient client = new HttpClient();
	volatile bool done;
	byte[] body = new byte[0];
	string failure;
	AssetBundle bundle;

	public WWW(string url) : this(url, (WWWForm)null) { }
	public WWW(string url, WWWForm form) {
		this.url = url;
		string baseUrl = Application.absoluteURL;
		lock (inFlight) inFlight.Add(Task.Run(() => Fetch(baseUrl, form)));
	}

	// Game time is not the wall clock: each frame first lets the downloads in flight finish (as far as the network allows).
	static readonly List<Task> inFlight = new List<Task>();
	internal static void WaitForDownloads() {
		Task[] tasks;
		lock (inFlight) { tasks = inFlight.ToArray(); inFlight.Clear(); }
		Task.WaitAll(tasks, 10000);
	}

	async Task Fetch(string baseUrl, WWWForm form) {
		try {
			Uri uri = new Uri(new Uri(baseUrl), url);
			if (uri.IsFile) body = File.ReadAllBytes(uri.LocalPath);
			else {
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (form != null) {
					request.Content = new ByteArrayContent(form.data);
					foreach (var h in form.headers) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
				using HttpResponseMessage response = await client.SendAsync(request);
				body = await response.Content.ReadAsByteArrayAsync();
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
		} catch (Exception e) {
			failure = e.Message;
		}
		done = true;
	}

	public string url { get; }
	public bool isDone => done;
	public float progress => done ? 1f : 0f;
	public string error => done ? failure : null;
	public byte[] bytes => done ? body : new byte[0];
	public string text => done ? Encoding.UTF8.GetString(body).TrimStart('\uFEFF') : "";
	string FileName => Path.GetFileName(url.Split('?', '#')[0]);

	public Texture2D texture {
		get { var t = new Texture2D(2, 2) { name = FileName }; LoadImageIntoTexture(t); return t; }
	}
	// Only the size is taken, from a PNG's IHDR header (Unity gives an 8x8 "?" image for data it can't read).
	public void LoadImageIntoTexture(Texture2D tex) {
		byte[] b = bytes;
		bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
		tex.SetSize(png ? (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19] : 8, png ? (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] : 8);
	}
	/// <summary>The bundle's main asset is what EngineHost.BundleResolver gives for the url's file name without extension.</summary>
	public AssetBundle assetBundle {
		get {
			if (bundle == null && done && failure == null)
				bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(FileName), mainAsset = EngineHost.BundleResolver?.Invoke(Path.GetFileNameWithoutExtension(FileName)) };
			return bundle;
		}
	}
	public void Dispose() { }

	public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
	public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
}
