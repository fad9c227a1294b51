/*
 * Maps string identifiers to AudioAsset references from an inspector-filled list, building the
 * lookup dictionary on the first request.
 */
using System;
using System.Collections.Generic;
using SLinq;
using UnityEngine;

[Serializable]
public class AudioAssetLink {
    public string identifier;
    public AudioAsset asset;
}

public class ManagedAudio : MonoBehaviour {
    private Dictionary<string, AudioAsset> _assetDict;

    private Dictionary<string, AudioAsset> assetDict {
        get {
            // Built once; later changes to audioAssets are not picked up.
            _assetDict = _assetDict ?? audioAssets.ToDictionary(link => link.identifier, link => link.asset);
            return _assetDict;
        }
    }

    public List<AudioAssetLink> audioAssets = new List<AudioAssetLink>();

    public AudioAsset GetClip(string identifier) {
        if (assetDict.ContainsKey(identifier)) {
            return assetDict[identifier];
        }

        // Unknown identifiers give null instead of throwing.
        return null;
    }
}
