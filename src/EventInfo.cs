using System;
using System.Collections.Generic;

/// <summary>
/// An event without arguments; handlers run at once, in subscription order.
/// </summary>
public class EventInfo {
	List<Action> handlers = new List<Action>();

	public void Subscribe(Action handler) {
		handlers.Add(handler);
	}

	public void Unsubscribe(Action handler) {
		handlers.Remove(handler);
	}

	// Runs over a copy, so a handler may subscribe or unsubscribe while it runs.
	public void Invoke() {
		foreach (Action handler in handlers.ToArray()) {
			handler();
		}
	}
}
