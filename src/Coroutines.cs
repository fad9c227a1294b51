using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own.
/// </summary>
public static class Coroutines {
	class Runner : MonoBehaviour {
	}

	static Runner runner;

	// The runner's GameObject survives scene loads; it is made again if something destroyed it.
	public static Coroutine Run(IEnumerator routine) {
		if (runner == null) {
			GameObject go = new GameObject("Coroutines");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		return runner.StartCoroutine(routine);
	}
}
