/*
 * Static helpers for web requests. They work out the page's base address, hash strings salted with
 * hashKey into lowercase hex, build URL query strings and check a JSON reply for a success code.
 * The MD5 and SHA256 objects are created on first use and then reused.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Support {

	public enum Encryption : int {
		MD5 = 0,
		SHA256 = 1
	}

	public const string hashKey = "YOUR_HASH_KEY";

	private static SHA256 sha = null;
	private static MD5 md5 = null;

	private static string webRoot = string.Empty;
	private static string editorWebRoot = "http://dev.example/internal/fb/";

	public static readonly Version unityVersion;

	/// <summary>
	/// Runs once, before any member is first used, and logs the parsed version beside the raw
	/// string.
	/// </summary>
	static Support() {
		unityVersion = new Version(Application.unityVersion);
		Debug.Log(string.Format("Unity version: {0}\n({1})", unityVersion, Application.unityVersion));
	}
	
	public static string absoluteAddress {

		get {

			if(Application.isEditor) return editorWebRoot;

			if(webRoot == null || string.IsNullOrEmpty(webRoot)) {

				// Keeps everything up to and including the last slash, so "a/b/page" gives "a/b/";
				// the result is cached in webRoot after the first call.
				int index = Application.absoluteURL.LastIndexOf('/');
				webRoot = Application.absoluteURL.Substring(0, index + 1);
			}

			return webRoot;
		}

	}

	private static byte[] GetCrypt(byte[] bytes, Encryption e) {

		byte[] result = null;

		switch(e) {
			case Encryption.MD5:
				if(md5 == null) md5 = MD5.Create();
				result = md5.ComputeHash(bytes);
				break;

			case Encryption.SHA256:
				if(sha == null) sha = new SHA256Managed();
				result = sha.ComputeHash(bytes);
				break;
		}

		return result;
	}

	public static string GetHash(string data) {
		return GetHash(data, Encryption.SHA256);
	}
	
	public static string GetHash(string data, Encryption e) {
		
		StringBuilder builder = new StringBuilder();
		builder.Append(data);
		builder.Append(hashKey);
		
		// The key is appended to the data before hashing, and the bytes come from
		// Encoding.Default, the platform's default encoding.
		byte [] hash = GetCrypt(Encoding.Default.GetBytes(builder.ToString()), e);
		
		// The builder is reused for the output; each byte becomes two lowercase hex digits, so
		// SHA256 gives 64 characters and MD5 gives 32.
		builder.Length = 0;
		
		for (int i = 0; i < hash.Length; i++) {
			builder.Append(hash[i].ToString("x2"));
		}
		
		return builder.ToString();
	}

	public static string MakeQuery(Dictionary<string, string> parameters) {

		if(parameters == null || parameters.Count < 1) return string.Empty;

		StringBuilder build = new StringBuilder();

		foreach(KeyValuePair<string, string> pair in parameters) {
			build.Append('&').Append(pair.Key).Append('=').Append(WWW.EscapeURL(pair.Value));
		}
		
		// Every pair is written with a leading '&', and then only the first one is turned into
		// '?', so {a:1, b:2} gives "?a=1&b=2". Values are escaped, while keys go in unchanged.
		return build.Replace('&', '?', 0, 1).ToString();
	}

	public static bool IsSuccessfulRequest(WWW req) {
		if(req.isDone && string.IsNullOrEmpty(req.error)) {

			try {
				// Success needs a JSON object whose "code" parses to 1; a non-object body, a
				// missing key or an unparsable value ends in the catch and gives false.
				Hashtable ht = JSON.JsonDecode(req.text) as Hashtable;
				
				int code = int.Parse(ht["code"].ToString());
				
				return code == 1;
			} catch (Exception) {

				// json couldn't decode
				return false;
			}
		}

		return false; // error or still loading.
	}
}
