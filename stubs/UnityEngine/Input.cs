// Stand-in for Unity's Input: keys and mouse set by the host, per-frame down/up edges, axes from data/InputManager.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Keeps the key and mouse state that the host sets, instead of reading devices as Unity does.
	/// SetKey queues changes that BeginFrame turns into down and up edges, and GetAxis loads its
	/// axes from data/InputManager.json on first use.
	/// </summary>
	public static class Input {
		class Axis {
			public string positive = null, negative = null;
			public int mouseAxis = -1;
			public float sensitivity = 1f;
			internal KeyCode pos, neg;
		}

		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<(KeyCode key, bool pressed)> pending = new List<(KeyCode, bool)>();
		static Vector3 mouse, lastMouse, mouseDelta;
		static Dictionary<string, Axis> axes;

		internal static IEnumerable<KeyCode> keysDown { get { foreach (KeyCode k in down) if (!IsMouse(k)) yield return k; } }
		internal static IEnumerable<KeyCode> keysUp { get { foreach (KeyCode k in up) if (!IsMouse(k)) yield return k; } }
		static bool IsMouse(KeyCode k) { return k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6; }
		static KeyCode MouseKey(int button) { return KeyCode.Mouse0 + button; }

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(MouseKey(button)); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(MouseKey(button)); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(MouseKey(button)); }
		/// <summary>
		/// Always empty, unlike Unity, which lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }

		// -1/0/1 from the axis keys (no smoothing), or the mouse delta of this frame times the sensitivity.
		public static float GetAxis(string axisName) {
			if (axes == null) axes = Load();
			if (!axes.TryGetValue(axisName, out Axis a)) throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			if (a.mouseAxis >= 0) return (a.mouseAxis == 0 ? mouseDelta.x : mouseDelta.y) * a.sensitivity;
			return ((a.positive != null && held.Contains(a.pos)) ? 1f : 0f) - ((a.negative != null && held.Contains(a.neg)) ? 1f : 0f);
		}

		static Dictionary<string, Axis> Load() {
			string json = File.ReadAllText(Path.Combine(EngineHost.DataPath, "InputManager.json"));
			var table = JsonSerializer.Deserialize<Dictionary<string, Axis>>(json, new JsonSerializerOptions { IncludeFields = true });
			foreach (Axis a in table.Values) {
				if (a.positive != null) a.pos = Enum.Parse<KeyCode>(a.positive);
				if (a.negative != null) a.neg = Enum.Parse<KeyCode>(a.negative);
			}
			return table;
		}

		// Host API: changes queue up and become edges at the next BeginFrame.
		public static void SetKey(KeyCode key, bool pressed) { lock (pending) pending.Add((key, pressed)); }
		public static void SetMouseButton(int button, bool pressed) { SetKey(MouseKey(button), pressed); }
		public static void SetMousePosition(Vector3 position) { mouse = position; }

		// One change per key per frame: a press and release queued together give a down frame, then the release next frame.
		internal static void BeginFrame() {
			down.Clear();
			up.Clear();
			lock (pending) {
				var changed = new HashSet<KeyCode>();
				var later = new List<(KeyCode, bool)>();
				foreach (var (key, pressed) in pending) {
					if (changed.Contains(key)) { later.Add((key, pressed)); continue; }
					if (pressed == held.Contains(key)) continue;
					changed.Add(key);
					if (pressed) { held.Add(key); down.Add(key); } else { held.Remove(key); up.Add(key); }
				}
				pending.Clear();
				pending.AddRange(later);
			}
			mouseDelta = mouse - lastMouse;
			lastMouse = mouse;
		}
	}
}
