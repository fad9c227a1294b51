using UnityEngine;

/// <summary>
/// A cubic Bezier curve that can be walked at even speed.
/// </summary>
public class Bezier {
	// Segments of the arc-length table built by the constructor; 0 builds none (Reparameterize then returns s).
	public static float bezierLengthPrecision = 100;

	public Vector3 origin;
	public Vector3 controlPoint1;
	public Vector3 controlPoint2;
	public Vector3 destination;
	// Arc length from the origin to t = i / (lengths.Length - 1).
	float[] lengths;

	public Bezier(Vector3 origin, Vector3 controlPoint1, Vector3 controlPoint2, Vector3 destination) {
		this.origin = origin;
		this.controlPoint1 = controlPoint1;
		this.controlPoint2 = controlPoint2;
		this.destination = destination;
		int segments = (int)bezierLengthPrecision;
		if (segments < 1) {
			return;
		}
		lengths = new float[segments + 1];
		Vector3 previous = origin;
		for (int i = 1; i <= segments; i++) {
			Vector3 point = Evaluate(i / (float)segments);
			lengths[i] = lengths[i - 1] + (point - previous).magnitude;
			previous = point;
		}
	}

	public Vector3 Evaluate(float t) {
		float u = 1 - t;
		return u * u * u * origin + 3 * u * u * t * controlPoint1 + 3 * u * t * t * controlPoint2 + t * t * t * destination;
	}

	// The t at which the curve has covered the fraction s (0..1) of its length.
	public float Reparameterize(float s) {
		int last = lengths == null ? 0 : lengths.Length - 1;
		if (last == 0 || lengths[last] <= 0) {
			return s;
		}
		float target = Mathf.Clamp01(s) * lengths[last];
		int i = 1;
		while (i < last && lengths[i] < target) {
			i++;
		}
		float segment = lengths[i] - lengths[i - 1];
		float within = segment > 0 ? (target - lengths[i - 1]) / segment : 0;
		return (i - 1 + within) / last;
	}
}
