// Stand-in for the Playtomic analytics plugin: logs each call through Debug.Log and sends nothing.
using UnityEngine;

public static class Playtomic {
	public static void Initialize(long swfId, string guid, string apiKey) {
		Debug.Log("Playtomic: Initialize " + swfId);
	}

	public static class Log {
		public static void View() {
			Debug.Log("Playtomic: View");
		}

		public static void Play() {
			Debug.Log("Playtomic: Play");
		}

		public static void CustomMetric(string name, string group = null) {
			Debug.Log("Playtomic: CustomMetric " + name + (group == null ? "" : " (" + group + ")"));
		}

		public static void LevelCounterMetric(string name, string level) {
			Debug.Log("Playtomic: LevelCounterMetric " + name + " " + level);
		}

		public static void ForceSend() {
			Debug.Log("Playtomic: ForceSend");
		}
	}
}
