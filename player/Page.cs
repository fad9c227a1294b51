// The hosting page's part: answers the scripts' page calls the way the game's page would, one frame later. The page's
// JavaScript (ExternalEval scripts, the `page` command) runs in Jint; its GetUnity().SendMessage reaches the player's
// objects at the next frame, as the Web Player delivers them.
using System;
using System.Collections.Generic;
using System.Globalization;
using Jint;
using UnityEngine;

public class Page {
	readonly string query;
	readonly Queue<Action> replies = new Queue<Action>();
	readonly Engine js = new Engine();

	public class UnityObject {
		readonly Page page;
		internal UnityObject(Page page) { this.page = page; }
		public void SendMessage(string target, string method, object value) {
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			page.replies.Enqueue(() => GameObject.Find(target)?.SendMessage(method, text));
		}
	}

	public Page(string query) {
		this.query = query;
		EngineHost.ExternalCall = Call;
		EngineHost.ExternalEval = Eval;
		var unity = new UnityObject(this);
		js.SetValue("GetUnity", new Func<UnityObject>(() => unity));
	}

	void Call(string function, object[] args) {
		if (function == "sendInitVariables") {
			string target = (string)args[0], method = (string)args[1];
			replies.Enqueue(() => GameObject.Find(target)?.SendMessage(method, Uri.EscapeDataString(query)));
		} else Debug.Log("[page] " + function + "(" + string.Join(", ", args) + ")");
	}

	/// <summary>Runs a script in the page; an error stops that script only, as in a browser.</summary>
	public void Eval(string script) {
		try {
			js.Execute(script);
		} catch (Exception e) when (e is Jint.Runtime.JavaScriptException || e is Acornima.ParseErrorException) {
			Debug.Log("[page] script error: " + e.Message);
		}
	}

	public void Flush() {
		while (replies.Count > 0) replies.Dequeue()();
	}

	/// <summary>Runs frames, page replies first, until done holds or the frames run out; tells whether it held.</summary>
	public bool RunUntil(Func<bool> done, int frames = 300) {
		for (int i = 0; i < frames && !done(); i++) {
			Flush();
			EngineHost.Frame();
		}
		return done();
	}
}
