// The start: plays the Web Player's part and the hosting page's. Starts the game's web server stand-in, answers the
// page calls, holds the scene table and runs fixed frames of game time from commands read one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		string script = null, server = null, query = "language=us&base_url={server}&cdn_url={server}";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--query") query = args[++i];
			else if (args[i] == "--server") server = args[++i];
			else script = args[i];
		}
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		GameServer.WebServer web = null;
		if (server == null) {
			web = new GameServer.WebServer(data);
			server = web.Start();
		}
		EngineHost.DataPath = data;
		EngineHost.AbsoluteURL = server + "index.html";
		var page = new Page(query.Replace("{server}", server));
		Scenes.Register();
		EngineHost.Start();
		using (TextReader input = script == null ? Console.In : File.OpenText(script)) Run(input, page);
		web?.Dispose();
		return 0;
	}

	static void Run(TextReader input, Page page) {
		string line;
		while ((line = input.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			switch (w[0]) {
			case "wait":
				Frames(page, Seconds(w, 1));
				break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				Input.SetKey(key, true);
				Frames(page, System.Math.Max(1, Seconds(w, 2)));
				Input.SetKey(key, false);
				Frames(page, 1);
				break;
			case "click":
				if (!Master2D.HasElement2D(w[1])) { Console.WriteLine("no element " + w[1]); break; }
				Rect r = Master2D.Rectangle(w[1]);
				Input.SetMousePosition(new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0));
				Input.SetMouseButton(0, true);
				Frames(page, 1);
				Input.SetMouseButton(0, false);
				Frames(page, 1);
				break;
			case "show":
				Console.WriteLine("scene " + EngineHost.CurrentScene);
				foreach (var d in GUI.Draws) Console.WriteLine("  " + d);
				break;
			case "quit":
				return;
			default:
				Console.WriteLine("unknown command " + w[0]);
				break;
			}
		}
	}

	static int Seconds(string[] w, int at) {
		float s = w.Length > at ? float.Parse(w[at], CultureInfo.InvariantCulture) : 0f;
		return (int)System.Math.Round(s / EngineHost.FrameTime);
	}

	static void Frames(Page page, int n) {
		for (int i = 0; i < n; i++) {
			page.Flush();
			EngineHost.Frame();
		}
	}
}
