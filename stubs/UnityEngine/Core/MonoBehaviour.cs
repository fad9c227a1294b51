// Stand-in for Unity's MonoBehaviour and coroutines: started by name or enumerator, first step at once, waits on frames,
// scaled seconds, end of frame, other coroutines and downloads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction {
		internal Routine routine;
	}

	internal class Routine {
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
		internal readonly Coroutine handle = new Coroutine();
		internal readonly List<Routine> waiters = new List<Routine>();
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal int guiDepth;

		/// <summary>
		/// Starts the coroutine even when the GameObject is inactive or the behaviour is destroyed.
		/// Unity refuses to start a coroutine on an inactive GameObject and logs an error instead.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = EngineHost.Invoke(this, m, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return e == null ? null : EngineHost.StartRoutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, methodName); }
		public void StopAllCoroutines() { EngineHost.StopRoutines(this, null); }
	}
}
