// Stand-in for Unity's physics: box colliders as oriented boxes, trigger overlap checks (OnTriggerEnter/Exit), Raycast and Linecast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component {
	public bool enabled { get; set; } = true;
	public bool isTrigger { get; set; }
}

public class BoxCollider : Collider {
	public Vector3 center { get; set; }
	public Vector3 size { get; set; } = new Vector3(1, 1, 1);
	// World centre, unit axes and half extents of the box.
	internal void Box(out Vector3 c, out Vector3[] u, out float[] e) {
		Transform t = transform;
		Vector3 s = t.lossyScale;
		c = t.TransformPoint(center);
		u = new[] { t.right, t.up, t.forward };
		e = new[] { Math.Abs(s.x * size.x) / 2, Math.Abs(s.y * size.y) / 2, Math.Abs(s.z * size.z) / 2 };
	}
}

public struct RaycastHit {
	public Vector3 point { get; set; }
	public Collider collider { get; set; }
	public Transform transform => collider != null ? collider.transform : null;
}

public static class Physics {
	static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
	static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

	static (T, T) Pair<T>(T a, T b) where T : Collider => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
	public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
	public static void IgnoreCollision(Collider a, Collider b, bool ignore) {
		if (ignore) ignored.Add(Pair(a, b)); else ignored.Remove(Pair(a, b));
	}

	// The project's layer collision matrix (Unity keeps it in its physics settings): pairs of layers that never touch.
	static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
	public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
		var p = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
		if (ignore) ignoredLayers.Add(p); else ignoredLayers.Remove(p);
	}
	static bool LayersIgnored(Collider a, Collider b) {
		int x = a.gameObject.layer, y = b.gameObject.layer;
		return ignoredLayers.Contains(x < y ? (x, y) : (y, x));
	}

	/// <summary>
	/// Only enabled BoxColliders take part in raycasts and trigger checks here; Unity also tests
	/// its other collider shapes.
	/// </summary>
	static List<BoxCollider> Live() => Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().Where(c => c.enabled).ToList();

	public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask) {
		return Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
	}
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
		hit = default;
		Vector3 dir = direction.normalized;
		float best = distance;
		foreach (BoxCollider b in Live()) {
			if ((layerMask & (1 << b.gameObject.layer)) == 0) continue;
			b.Box(out Vector3 c, out Vector3[] u, out float[] e);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			bool miss = false;
			for (int i = 0; i < 3 && !miss; i++) {
				float o = Vector3.Dot(origin - c, u[i]), d = Vector3.Dot(dir, u[i]);
				if (Math.Abs(d) < 1e-8f) { miss = Math.Abs(o) > e[i]; continue; }
				float t1 = (-e[i] - o) / d, t2 = (e[i] - o) / d;
				if (Math.Min(t1, t2) > tmin) tmin = Math.Min(t1, t2);
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			// As Unity, a ray that starts inside a collider does not hit it.
			if (miss || tmin < 0 || tmin > tmax || tmin > best) continue;
			best = tmin;
			hit = new RaycastHit { point = origin + dir * tmin, collider = b };
		}
		return hit.collider != null;
	}

	/// <summary>Frame-loop hook: trigger overlap checks, sending OnTriggerEnter/OnTriggerExit(Collider other) to both sides.</summary>
	internal static void Step() {
		List<BoxCollider> live = Live();
		var now = new HashSet<(BoxCollider, BoxCollider)>();
		for (int i = 0; i < live.Count; i++) {
			for (int j = i + 1; j < live.Count; j++) {
				BoxCollider a = live[i], b = live[j];
				// Unity also needs a Rigidbody or CharacterController on one side and sends
				// OnTriggerStay on every physics step. This stub fires on overlap alone and sends
				// only enter and exit.
				if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || ignored.Contains(Pair<Collider>(a, b)) || LayersIgnored(a, b) || !Overlap(a, b)) continue;
				var p = Pair(a, b);
				now.Add(p);
				if (!touching.Contains(p)) Send("OnTriggerEnter", p);
			}
		}
		// As Unity, a pair ends silently when a side is disabled, deactivated or destroyed.
		foreach (var p in touching) if (!now.Contains(p) && live.Contains(p.Item1) && live.Contains(p.Item2)) Send("OnTriggerExit", p);
		touching = now;
	}
	static void Send(string message, (BoxCollider a, BoxCollider b) p) {
		p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
		p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
	}

	// Separating axis test of two oriented boxes.
	static bool Overlap(BoxCollider a, BoxCollider b) {
		a.Box(out Vector3 ca, out Vector3[] ua, out float[] ea);
		b.Box(out Vector3 cb, out Vector3[] ub, out float[] eb);
		float[,] r = new float[3, 3], ar = new float[3, 3];
		for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) { r[i, j] = Vector3.Dot(ua[i], ub[j]); ar[i, j] = Math.Abs(r[i, j]) + 1e-6f; }
		Vector3 d = cb - ca;
		float[] t = { Vector3.Dot(d, ua[0]), Vector3.Dot(d, ua[1]), Vector3.Dot(d, ua[2]) };
		for (int i = 0; i < 3; i++) if (Math.Abs(t[i]) > ea[i] + eb[0] * ar[i, 0] + eb[1] * ar[i, 1] + eb[2] * ar[i, 2]) return false;
		for (int j = 0; j < 3; j++) if (Math.Abs(t[0] * r[0, j] + t[1] * r[1, j] + t[2] * r[2, j]) > ea[0] * ar[0, j] + ea[1] * ar[1, j] + ea[2] * ar[2, j] + eb[j]) return false;
		for (int i = 0; i < 3; i++) {
			int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
			for (int j = 0; j < 3; j++) {
				int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
				float ra = ea[i1] * ar[i2, j] + ea[i2] * ar[i1, j], rb = eb[j1] * ar[i, j2] + eb[j2] * ar[i, j1];
				if (Math.Abs(t[i2] * r[i1, j] - t[i1] * r[i2, j]) > ra + rb) return false;
			}
		}
		return true;
	}
}
