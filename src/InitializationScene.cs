/*
 * Waits until LevelInitialization is ready and the next scene in build order can be streamed, then
 * loads that scene.
 */
using UnityEngine;
using System.Collections;

public class InitializationScene : MonoBehaviour {
	
	private IEnumerator Start () {
	
		yield return LevelInitialization.WaitUntilReady();
		while(!Application.CanStreamedLevelBeLoaded(Application.loadedLevel + 1)) {
			yield return null;
		}

		Application.LoadLevel(Application.loadedLevel + 1);
	}
}
