using System;
using System.Collections.Generic;

/// <summary>
/// An event with one argument; handlers run at once, in subscription order.
/// </summary>
public class EventInfo<T> {
	List<Action<T>> handlers = new List<Action<T>>();

	public void Subscribe(Action<T> handler) {
		handlers.Add(handler);
	}

	public void Unsubscribe(Action<T> handler) {
		handlers.Remove(handler);
	}

	// Runs over a copy, so a handler may subscribe or unsubscribe while it runs.
	public void Invoke(T arg) {
		foreach (Action<T> handler in handlers.ToArray()) {
			handler(arg);
		}
	}

	public void Clear() {
		handlers.Clear();
	}
}
