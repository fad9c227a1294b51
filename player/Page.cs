// The hosting page's part: answers the scripts' page calls the way the game's page would, one frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Page {
	readonly string query;
	readonly Queue<Action> replies = new Queue<Action>();

	public Page(string query) {
		this.query = query;
		EngineHost.ExternalCall = Call;
	}

	void Call(string function, object[] args) {
		if (function == "sendInitVariables") {
			string target = (string)args[0], method = (string)args[1];
			replies.Enqueue(() => GameObject.Find(target)?.SendMessage(method, Uri.EscapeDataString(query)));
		} else Debug.Log("[page] " + function + "(" + string.Join(", ", args) + ")");
	}

	public void Flush() {
		while (replies.Count > 0) replies.Dequeue()();
	}
}
