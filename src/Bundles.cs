/*
 * Static registry of bundle tokens by name. Add stores a new token with its asset, and Assign sets
 * the asset of an existing token, which releases any coroutines waiting on it. Load only starts
 * the download from bundles/<name>.bundle. Get and Assign throw for an unknown name, Add throws
 * for a duplicate, and Has tests a name first.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Bundles {
	static Dictionary<string, GameObject> runtimeCache = new Dictionary<string, GameObject>();
	static Dictionary<string, AssetBundleToken> downloadCache = new Dictionary<string, AssetBundleToken>();
	
	public static void Cleanup() {
		runtimeCache.Clear();
		downloadCache.Clear();
	}

	public static AssetBundleToken Get(string bundle) {
		return downloadCache[bundle];
	}

	public static bool Has(string bundle) {
		return downloadCache.ContainsKey(bundle);
	}

	public static void Add(string bundle, GameObject mainAsset) {
		var token = new AssetBundleToken();
		token.mainAsset = mainAsset;
		downloadCache.Add(bundle, token);
	}

	public static void Assign(string bundle, GameObject mainAsset) {
		var token = downloadCache[bundle];
		token.mainAsset = mainAsset;
	}

	public static void Remove(string bundle) {
		downloadCache.Remove(bundle);
	}
	
	public static WWW Load(string bundle) {
		var prefUri = Paths.ToCDNURI("bundles/"+bundle+".bundle");
		return new WWW(prefUri);
	}
	
	/// <summary>
	/// Clears Unity's on-disk asset bundle cache, not these dictionaries.
	/// </summary>
	public static void PurgeCache() {
		Caching.CleanCache();
	}
}
