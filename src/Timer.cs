using System.Collections;
using UnityEngine;

/// <summary>
/// A countdown on game time (or real time) that reads true while running.
/// </summary>
public struct Timer {
	float start;
	float duration;
	bool realTime;

	public Timer(float seconds) : this(seconds, false) {
	}

	// realTime: count Time.realtimeSinceStartup, so the timer runs at any timeScale.
	public Timer(float seconds, bool realTime) {
		this.realTime = realTime;
		start = Now(realTime);
		duration = seconds;
	}

	static float Now(bool realTime) {
		return realTime ? Time.realtimeSinceStartup : Time.time;
	}

	// Seconds since the timer started. A default Timer counts from 0 and has no duration, so it reads as expired.
	public float time {
		get { return Now(realTime) - start; }
	}

	public bool expired {
		get { return time >= duration; }
	}

	public float progress {
		get { return duration <= 0 ? 1 : Mathf.Clamp01(time / duration); }
	}

	public static implicit operator bool(Timer timer) {
		return !timer.expired;
	}

	public Coroutine Wait() {
		return Coroutines.Run(WaitFor(this));
	}

	static IEnumerator WaitFor(Timer timer) {
		while (timer) {
			yield return null;
		}
	}
}
