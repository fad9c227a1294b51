// Stand-in for Unity's Debug (log lines through EngineHost.Log; editor lines draw nothing) and Gizmos (editor drawing: holders only).
namespace UnityEngine;

public static class Debug {
	static void Write(string prefix, object message) => EngineHost.Log?.Invoke(prefix + (message == null ? "Null" : message.ToString()));
	public static void Log(object message) => Write("", message);
	public static void LogWarning(object message) => Write("Warning: ", message);
	/// <summary>
	/// The context object is dropped. Unity's editor console uses it to select the object, so the
	/// difference shows only in the editor.
	/// </summary>
	public static void LogWarning(object message, Object context) => Write("Warning: ", message);
	public static void LogError(object message) => Write("Error: ", message);
	public static void LogError(object message, Object context) => Write("Error: ", message);
	public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0, bool depthTest = true) {}
}

public static class Gizmos {
	public static Color color { get; set; } = Color.white;
	public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
	public static void DrawLine(Vector3 from, Vector3 to) {}
	public static void DrawSphere(Vector3 center, float radius) {}
	public static void DrawCube(Vector3 center, Vector3 size) {}
}
