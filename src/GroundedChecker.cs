/*
 * Base for grounding checks; subclasses set isGrounded and the surface tag, which starts empty.
 */
using UnityEngine;

public abstract class GroundedChecker : MonoBehaviour {
	public abstract bool isGrounded { get;protected set; }

	protected string _currentSurfaceTag = string.Empty;
	public string currentSurfaceTag { get { return _currentSurfaceTag; } }
}
