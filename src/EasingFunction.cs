using System;
using UnityEngine;

/// <summary>
/// The easing curves named by EasingType, each mapping 0..1 onto 0..1.
/// </summary>
public static class EasingFunction {
	public class Curve {
		Func<float, float> curve;

		public Curve(Func<float, float> curve) {
			this.curve = curve;
		}

		public float Ease(float t) {
			return curve(Mathf.Clamp01(t));
		}
	}

	public static readonly Curve easeIn = new Curve(t => t * t);
	public static readonly Curve easeOut = new Curve(t => t * (2 - t));
	public static readonly Curve easeInOut = new Curve(t => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t));
	// Halfway between linear and easeInOut.
	public static readonly Curve easeInOutMild = new Curve(t => (t + easeInOut.Ease(t)) * 0.5f);
}
