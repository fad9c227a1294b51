/*
 * Wraps a Unity Animation so callers use short clip names. Each name gets the character's
 * animation prefix and a space. When no clip has that name, the same name under the shared "SW2 "
 * prefix is used. The prefix comes from the CharacterInfo under the parent CharacterRoot.
 */
using UnityEngine;
using System.Collections;

public class Animator : MonoBehaviour, IEnumerable {
	CharacterRoot _charRoot;
	CharacterRoot charRoot { get { return _charRoot ?? (_charRoot = Hierarchy.GetComponentInParents<CharacterRoot>(transform)); } }
	
	CharacterInfo _charInfo;
	CharacterInfo charInfo { get { return _charInfo ?? (_charInfo = charRoot.GetComponentInChildren<CharacterInfo>()); } }

	private string _prefix = string.Empty;
	/// <summary>
	/// Cached only when non-empty; the appended space makes it non-empty after the first read.
	/// </summary>
	string prefix { get { 
			if (string.IsNullOrEmpty (_prefix))
			    _prefix = charInfo.characterAnimationPrefix + " ";
		   return _prefix; }}

	public Animation animator;

	/// <summary>
	/// E.g. prefix "X " with "Idle" tries "X Idle", else returns "SW2 Idle" without checking that
	/// this clip exists.
	/// </summary>
	string GetName(string animation) {
		string n = prefix + animation;
		if (animator [n] == null)
			n = "SW2 " + animation;
		return n;
	}

	public void Stop() {
		animator.Stop();
	}

	public void Stop(string name) {
		animator.Stop(GetName(name));
	}
	
	public void Blend(string animation, float targetWeight = 1.0f, float fadeLength = 0.3f) {
		animator.Blend(GetName(animation), targetWeight, fadeLength);
	}
	
	public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) {
		animator.CrossFade(GetName(animation), fadeLength, mode);
	}
	
	public AnimationState this[string name]
	{
		get { return animator[GetName(name)]; }
	}
	
	public void Sample() { animator.Sample(); }
	public bool isPlaying { get { return animator.isPlaying; } }
	public bool IsPlaying(string name) { return animator.IsPlaying(GetName(name)); }
	public IEnumerator GetEnumerator() { return animator.GetEnumerator(); }
}
