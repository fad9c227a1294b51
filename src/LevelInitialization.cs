/*
 * Runs each Initializer in the list one after another, waiting for each Initialize coroutine to
 * end, and publishes overall progress for display through a second coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelInitialization : MonoBehaviour {
	public List<Initializer> initializers;

	public static LevelInitialization instance;
	private bool ready = false;
	private float internalProgress;
	private Initializer current;

	[HideInInspector]
	public float progress;

	void Awake() {
		StartCoroutine("Initialize");
		StartCoroutine("UpdateProgress");
	}

	IEnumerator Initialize() {
		internalProgress = 0;
		instance = this;
		foreach(Initializer init in initializers) {
			if(init != null) {
				current = init;
				yield return StartCoroutine(init.Initialize());
				yield return null;
			}
			// Every slot adds an equal share whether or not it is null; with 4 initializers, each
			// adds 0.25.
			internalProgress += (1f / initializers.Count);
		}

		ready = true;
	}

	IEnumerator UpdateProgress() {

		while(!ready) {
			// Adds the current initializer's own progress, scaled to its share. Example: with 2 of
			// 4 done and the current one at 0.5, progress is 0.5 + 0.25 * 0.5 = 0.625.
			progress = internalProgress + (1f / initializers.Count) * current.progress;
			yield return null;
		}

		progress = 1f;
	}

	public static Coroutine WaitUntilReady() {
		// Returns null when no LevelInitialization has awakened, and yielding null in a coroutine
		// waits only one frame.
		if(instance != null) return instance.StartCoroutine(instance.Wait());

		return null;
	}

	IEnumerator Wait() {
		while(!ready) {
			yield return null;
		}
	}
}
