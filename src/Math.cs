using UnityEngine;

/// <summary>
/// The game's maths helpers; it shadows System.Math in the global namespace.
/// </summary>
public static class Math {
	// The vector projected onto the ground plane (y = 0).
	public static Vector3 FlattenY(this Vector3 v) {
		return new Vector3(v.x, 0, v.z);
	}

	public static float SignedAngle(Vector3 from, Vector3 to) {
		return SignedAngle(from, to, Vector3.up);
	}

	// Positive when the turn from 'from' to 'to' is clockwise looking down the axis (as with Vector3.up: to the right).
	public static float SignedAngle(Vector3 from, Vector3 to, Vector3 axis) {
		float angle = Vector3.Angle(from, to);
		return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0 ? -angle : angle;
	}

	public static double Round(double value) {
		return System.Math.Round(value);
	}

	public static Vector3 Average(Vector3 a, Vector3 b) {
		return (a + b) * 0.5f;
	}

	// The smallest rect holding both.
	public static Rect Merge(Rect a, Rect b) {
		float xMin = Mathf.Min(a.xMin, b.xMin);
		float yMin = Mathf.Min(a.yMin, b.yMin);
		return new Rect(xMin, yMin, Mathf.Max(a.xMax, b.xMax) - xMin, Mathf.Max(a.yMax, b.yMax) - yMin);
	}

	// 1 for the first half of each whole period, -1 for the second.
	public static float SquareWave(float x) {
		return x - Mathf.Floor(x) < 0.5f ? 1 : -1;
	}

	// The decimal digit at a position, 0 being the ones.
	public static int GetDigit(int number, int position) {
		for (int i = 0; i < position; i++) {
			number /= 10;
		}
		return System.Math.Abs(number % 10);
	}

	// Whether the number is written with a digit at that position; the ones are always written.
	public static bool HasDigit(int number, int position) {
		for (int i = 0; i < position; i++) {
			number /= 10;
		}
		return position == 0 || number != 0;
	}
}
