using System;
using System.Collections.Generic;

/// <summary>
/// An event with two arguments; handlers run at once, in subscription order.
/// </summary>
public class EventInfo<T1, T2> {
	List<Action<T1, T2>> handlers = new List<Action<T1, T2>>();

	public void Subscribe(Action<T1, T2> handler) {
		handlers.Add(handler);
	}

	public void Unsubscribe(Action<T1, T2> handler) {
		handlers.Remove(handler);
	}

	// Runs over a copy, so a handler may subscribe or unsubscribe while it runs.
	public void Invoke(T1 arg1, T2 arg2) {
		foreach (Action<T1, T2> handler in handlers.ToArray()) {
			handler(arg1, arg2);
		}
	}
}
