/*
 * Handle for a bundle's main asset: it is ready once mainAsset is set, and WaitUntilReady runs a
 * coroutine that checks once per frame until then.
 */
using System.Collections;
using UnityEngine;

public class AssetBundleToken {
	public GameObject mainAsset;
	public bool ready {
		get { return mainAsset != null; }
	}

	public Coroutine WaitUntilReady() {
		return Coroutines.Run(DoWait());
	}

	IEnumerator DoWait()
	{
		while(mainAsset == null) { yield return null; }
	}
}
