/*
 * Estimates a Transform's velocity as displacement divided by the value of a Timer restarted at
 * each sample. Sampling happens at most once per frame, either from an optional per-frame
 * coroutine or when velocity is read; a destroyed target reads as zero.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// VelocityTracker keeps track of the velocity of a target Transform via its position.
/// </summary>
public class VelocityTracker
{
	public readonly Transform target;
	private Vector3 _prevPos;
	private Vector3 _velo;
	private int _prevFrame;
	private Timer _time;

	public VelocityTracker(Transform tgt) : this(tgt, true) {}
	public VelocityTracker(Transform tgt, bool autoUpdate)
	{
		_velo = Vector3.zero;
		_prevFrame = Time.frameCount - 1;
		_prevPos = tgt.position;
		_time = new Timer(0f);
		target = tgt;

		if (autoUpdate)
			Coroutines.Run(DoUpdate());
	}

	public Vector3 velocity
	{
		get {
			Calculate();
			return _velo;
		}
	}

	private void Calculate()
	{
		if (!target)
		{
			_velo = Vector3.zero;
		}
		else if (Time.frameCount != _prevFrame && _time.time > 0)
		{
			// For example, a displacement of (1, 0, 0) with the timer at 0.5 gives (2, 0, 0); in a
			// frame already sampled, or with the timer at 0, the last velocity is kept.
			_velo = (target.position - _prevPos) / _time.time;
			_prevPos = target.position;
			_prevFrame = Time.frameCount;
			_time = new Timer(0f);
		}
	}

	private IEnumerator DoUpdate()
	{
		while (target)
		{
			Calculate();
			yield return null;
		}
	}
}
