using UnityEngine;

/// <summary>
/// Editor gizmo shapes on the ground (XZ) plane, drawn with Gizmos.DrawLine.
/// </summary>
public static class GizmosUtils {
	/// <summary>
	/// An arc at the tip of radius around center, spanning angle (a fraction of a full turn) to
	/// each side.
	/// </summary>
	public static void DrawArcXZ(Vector3 center, Vector3 radius, float angle) {
		int segments = 12;
		Vector3 previous = center + Quaternion.AngleAxis(-angle * 360, Vector3.up) * radius;
		for (int i = 1; i <= segments; i++) {
			Vector3 next = center + Quaternion.AngleAxis((2f * i / segments - 1) * angle * 360, Vector3.up) * radius;
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}

	public static void DrawArrowXZ(Vector3 origin, Vector3 vector, float headWidth, float headLength) {
		Vector3 tip = origin + vector;
		Vector3 back = -vector.normalized * headLength;
		Vector3 side = Vector3.Cross(Vector3.up, vector.normalized) * (headWidth * 0.5f);
		Gizmos.DrawLine(origin, tip);
		Gizmos.DrawLine(tip, tip + back + side);
		Gizmos.DrawLine(tip, tip + back - side);
	}

	/// <summary>
	/// A foot outline centred on position, toes towards direction.
	/// </summary>
	public static void DrawFoot(Vector3 position, Vector3 direction, float length) {
		Vector3 half = direction.normalized * (length * 0.5f);
		Vector3 side = Vector3.Cross(Vector3.up, direction.normalized) * (length * 0.2f);
		Vector3 heelLeft = position - half - side * 0.6f;
		Vector3 heelRight = position - half + side * 0.6f;
		Vector3 toeLeft = position + half - side;
		Vector3 toeRight = position + half + side;
		Gizmos.DrawLine(heelLeft, heelRight);
		Gizmos.DrawLine(heelRight, toeRight);
		Gizmos.DrawLine(toeRight, toeLeft);
		Gizmos.DrawLine(toeLeft, heelLeft);
	}

	/// <summary>
	/// A star of points tips on radius, its inner corners at half the radius.
	/// </summary>
	public static void DrawPolyStarXZ(Vector3 center, float radius, int points) {
		Vector3 previous = center + Vector3.forward * radius;
		for (int i = 1; i <= points * 2; i++) {
			float r = i % 2 == 0 ? radius : radius * 0.5f;
			Vector3 next = center + Quaternion.AngleAxis(i * 180f / points, Vector3.up) * (Vector3.forward * r);
			Gizmos.DrawLine(previous, next);
			previous = next;
		}
	}
}
