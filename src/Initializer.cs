/*
 * Base class for startup steps that LevelInitialization runs in sequence. Unless a subclass
 * overrides it, progress is 0 until the step finishes and 1 afterwards.
 */
using UnityEngine;
using System.Collections;

public abstract class Initializer : MonoBehaviour {

	public abstract bool finished {get;}
	public abstract IEnumerator Initialize();

	public virtual float progress {
		get {
			return (finished) ? 1 : 0;
		}
	}
}
