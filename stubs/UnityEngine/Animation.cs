// Stand-in for Unity's legacy Animation: clips by name with length and events; states advance with wrap modes, fade weights and fire events via SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public sealed class AnimationEvent {
	public string functionName { get; set; }
	public float time { get; set; }
	public float floatParameter { get; set; }
	public int intParameter { get; set; }
	public string stringParameter { get; set; }
	public Object objectReferenceParameter { get; set; }
	/// <summary>Host API: an event calling functionName when the clip's time passes time.</summary>
	public AnimationEvent(string functionName, float time) { this.functionName = functionName; this.time = time; }
}

public class AnimationClip : Object {
	readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
	public float length { get; set; }
	public WrapMode wrapMode { get; set; }
	/// <summary>
	/// Read-only in this stub, unlike Unity, where a clip's events can also be assigned; here
	/// events get in only through AddEvent, which keeps them sorted by time.
	/// </summary>
	public AnimationEvent[] events => eventList.ToArray();
	/// <summary>Host hook standing in for curves: called with the animated GameObject and the state's clip time whenever the state is sampled.</summary>
	public Action<GameObject, float> sample;
	/// <summary>Host API: a placeholder clip with a name and a length in seconds.</summary>
	public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { this.name = name; this.length = length; this.wrapMode = wrapMode; }
	public void AddEvent(AnimationEvent e) { eventList.Add(e); eventList.Sort((a, b) => a.time.CompareTo(b.time)); }
}

public class AnimationState : TrackedReference {
	internal float fadeTarget, fadeRate;
	internal bool fading, stopWhenFaded;
	public string name { get; internal set; }
	public AnimationClip clip { get; internal set; }
	public float length => clip.length;
	public float time { get; set; }
	public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
	public float speed { get; set; } = 1f;
	public float weight { get; set; }
	public bool enabled { get; set; }
	public int layer { get; set; }
	public WrapMode wrapMode { get; set; }
	public AnimationBlendMode blendMode { get; set; }
	internal void Stop() { enabled = fading = false; time = 0; }
	internal void FadeTo(float target, float length, bool stop) {
		if (length <= 0) { weight = target; fading = false; if (stop && target <= 0) Stop(); return; }
		fadeTarget = target; fadeRate = Math.Abs(target - weight) / length; fading = true; stopWhenFaded = stop;
	}
}

public class Animation : Behaviour, IEnumerable {
	readonly List<AnimationState> states = new List<AnimationState>();
	bool autoPlayed;
	public AnimationClip clip { get; set; }
	public WrapMode wrapMode { get; set; }
	public bool playAutomatically { get; set; } = true;
	public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
	public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
	public bool isPlaying => states.Any(s => s.enabled);
	public bool IsPlaying(string name) => this[name]?.enabled == true;

	public void AddClip(AnimationClip clip, string newName) {
		AnimationState s = this[newName];
		if (s == null) states.Add(s = new AnimationState { name = newName });
		s.clip = clip;
		s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
	}
	public AnimationClip GetClip(string name) => this[name]?.clip;

	public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
	public bool Play(string name, PlayMode mode) {
		AnimationState s = this[name];
		if (s == null) return false;
		foreach (AnimationState o in Others(s, mode)) o.Stop();
		s.enabled = true; s.weight = 1; s.fading = false;
		return true;
	}
	public void CrossFade(string name) { CrossFade(name, 0.3f, PlayMode.StopSameLayer); }
	public void CrossFade(string name, float fadeLength, PlayMode mode) {
		AnimationState s = this[name];
		if (s == null) return;
		foreach (AnimationState o in Others(s, mode)) if (o.enabled) o.FadeTo(0, fadeLength, true);
		Start(s);
		s.FadeTo(1, fadeLength, false);
	}
	public void Blend(string name, float targetWeight, float fadeLength) {
		AnimationState s = this[name];
		if (s == null) return;
		Start(s);
		s.FadeTo(targetWeight, fadeLength, false);
	}
	static void Start(AnimationState s) { if (!s.enabled) { s.enabled = true; s.weight = 0; } }
	IEnumerable<AnimationState> Others(AnimationState s, PlayMode mode) => states.Where(o => o != s && (mode == PlayMode.StopAll || o.layer == s.layer)).ToList();

	public void Stop() { foreach (AnimationState s in states) s.Stop(); }
	public void Stop(string name) { this[name]?.Stop(); }
	public void Sample() { foreach (AnimationState s in states.ToList()) if (s.enabled) s.clip.sample?.Invoke(gameObject, ClipTime(s)); }

	// The time within the clip that the state shows (state.time itself runs on past the length, as in Unity).
	static float ClipTime(AnimationState s) {
		float l = s.length, t = s.time;
		if (l <= 0) return 0;
		if (s.wrapMode == WrapMode.Loop) return t - MathF.Floor(t / l) * l;
		if (s.wrapMode == WrapMode.PingPong) { float p = t - MathF.Floor(t / (2 * l)) * 2 * l; return p <= l ? p : 2 * l - p; }
		return Math.Clamp(t, 0, l);
	}

	protected internal override void EngineTick() {
		if (!autoPlayed) { autoPlayed = true; if (playAutomatically && clip != null && !isPlaying) Play(clip.name); }
		float dt = Time.deltaTime;
		foreach (AnimationState s in states.ToList()) {
			if (!s.enabled) continue;
			if (s.fading) {
				float step = s.fadeRate * dt;
				if (Math.Abs(s.fadeTarget - s.weight) <= step) {
					s.weight = s.fadeTarget; s.fading = false;
					if (s.stopWhenFaded && s.weight <= 0) { s.Stop(); continue; }
				} else s.weight += Math.Sign(s.fadeTarget - s.weight) * step;
			}
			float t0 = s.time, t1 = t0 + s.speed * dt, l = s.length;
			s.time = t1;
			bool once = s.wrapMode == WrapMode.Default || s.wrapMode == WrapMode.Once;
			if (t1 > t0) {
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) {
					if (l > 0) {
						int c0 = (int)MathF.Floor(t0 / l), c1 = Math.Min((int)MathF.Floor(t1 / l), c0 + 100);
						for (int c = c0; c <= c1; c++) Fire(s, c == c0 ? t0 - c * l : 0, c == c1 ? t1 - c * l : l, false);
					}
				} else if (t0 < l || (l <= 0 && t0 <= 0)) Fire(s, t0, Math.Min(t1, l), t1 >= l);
			}
			if (once && s.enabled && s.time >= l) s.Stop();
			if (s.enabled) s.clip.sample?.Invoke(gameObject, ClipTime(s));
		}
	}

	// Sends the events of s's clip with from <= time < to (time <= to when toInclusive).
	void Fire(AnimationState s, float from, float to, bool toInclusive) {
		foreach (AnimationEvent e in s.clip.events) {
			if (e.time < from || e.time > to || (e.time == to && !toInclusive) || string.IsNullOrEmpty(e.functionName)) continue;
			// Unity passes the parameter that matches the receiver's signature, but this stub
			// picks the first one set, in the order string, object, float, int. Only when none is
			// set does it pass the AnimationEvent itself, and only if some component has a method
			// of that name taking one; otherwise it passes null. So an event with both a float and
			// a string set always sends the string.
			object arg = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter : e.objectReferenceParameter != null ? e.objectReferenceParameter
				: e.floatParameter != 0 ? e.floatParameter : e.intParameter != 0 ? e.intParameter : WantsEvent(e.functionName) ? e : null;
			// A missing receiver is silent in this stub, whereas Unity logs an error for an
			// animation event that has no receiver.
			gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
	bool WantsEvent(string fn) => GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
		.Any(m => m.Name == fn && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(AnimationEvent)));

	internal override void CloneFrom(Component source, Dictionary<Object, Object> map) {
		base.CloneFrom(source, map);
		foreach (AnimationState s in ((Animation)source).states) {
			AddClip(s.clip, s.name);
			AnimationState n = this[s.name];
			n.layer = s.layer; n.speed = s.speed; n.wrapMode = s.wrapMode; n.blendMode = s.blendMode;
		}
	}
}
