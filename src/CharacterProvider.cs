/*
 * Starts coroutines that fetch a character prefab through the Bundles cache and fill a DwarfHandle
 * the caller polls for progress, completion and the prefab. GetDwarf builds the bundle name,
 * creates the handle and starts GetDwarfImpl. GetDwarfImpl either waits on an existing cache token
 * or downloads the bundle itself. The handle's fields are filled in only as that coroutine runs,
 * so callers must keep polling until finished is true.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class DwarfPrefab {
    public string name;
    public GameObject prefab;
}

[Serializable]
public class DwarfHandle {
    public GameObject prefab;
    public bool finished;
    public float progress;
}

/// <summary>
/// Loads character prefabs from asset bundles.
/// </summary>
public class CharacterProvider : MonoBehaviour {

    public string characterPrefix = "Char_";

    public bool ready { get; private set; }

    public void GetCharacter(string name) {
        DwarfHandle h = new DwarfHandle();
        GetDwarf(name, out h);
    }


    /// <summary>
    /// The returned Coroutine yields once per frame until ready is true, so a caller can simply
    /// yield on it.
    /// </summary>
    public Coroutine WaitUntilReady() {
        return StartCoroutine("DoWaitUntilReady");
    }

    IEnumerator DoWaitUntilReady() {
        while ( !ready )
            yield return null;
    }

    /// <summary>
    /// The out handle is assigned before the coroutine starts, so the caller can poll it at once.
    /// The bundle name is the prefix plus the character name, for example "Char_" + "Kili" gives
    /// "Char_Kili".
    /// </summary>
    public Coroutine GetDwarf(string name, out DwarfHandle h ) {
        h = new DwarfHandle();
        string bundleName = characterPrefix + name;
        return StartCoroutine(GetDwarfImpl(bundleName, h));
    }

    IEnumerator GetDwarfImpl(string name, DwarfHandle h) {
        GameObject mainAsset = null;

        if ( Bundles.Has(name) ) {
            AssetBundleToken abt = Bundles.Get(name);
            yield return abt.WaitUntilReady();
            mainAsset = abt.mainAsset;
            Debug.Log("Returned cached bundle for " + name);
        }
        else {
            // The name is registered, with a null asset, before the download finishes. A second
            // request for the same bundle made meanwhile then takes the cached branch and waits on
            // its token instead of downloading again.
            Bundles.Add(name, mainAsset);
            WWW download = Bundles.Load(name);
            while ( !download.isDone ) {
                // Progress mirrors the download each frame and stays below 1 until the code after
                // the loop sets it.
                h.progress = download.progress;
                yield return null;
            }

            // A failed download drops the cache entry, so a later request loads again, and
            // leaves the handle unfinished, as no prefab came.
            if ( !string.IsNullOrEmpty(download.error) ) {
                Bundles.Remove(name);
                yield break;
            }
            // A main asset that is not a GameObject throws. This ends the coroutine, so the handle
            // never reaches finished.
            if ( download.assetBundle.mainAsset is GameObject ) {
                mainAsset = download.assetBundle.mainAsset as GameObject;
                Bundles.Assign(name, mainAsset);
            }
            else
                throw new Exception("Invalid object in asset bundle: " + name);
        }

        // Both branches end here. finished is set last, so a poller that sees it true also sees
        // the prefab and a progress of 1.
        h.progress = 1f;
        h.prefab = mainAsset;
        h.finished = true;
    }
}
