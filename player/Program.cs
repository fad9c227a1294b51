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
		// The Web Player keeps PlayerPrefs on disk, in the user's local application data unless --prefs names a file.
		string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WebPlayer", "PlayerPrefs.json");
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--query") query = args[++i];
			else if (args[i] == "--server") server = args[++i];
			else if (args[i] == "--prefs") prefs = args[++i];
			else script = args[i];
		}
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		GameServer.WebServer web = null;
		if (server == null) {
			web = new GameServer.WebServer(data);
			server = web.Start();
		}
		EngineHost.DataPath = data;
		EngineHost.PrefsFile = prefs;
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
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			switch (words[0]) {
			case "wait":
				Frames(page, Seconds(words, 1));
				break;
			case "key":
				// Keys held together are joined by '+' and released last first, a frame apart (LeftShift+Alpha0).
				string unknown = Array.Find(words[1].Split('+'), k => !Enum.TryParse(k, true, out KeyCode _));
				if (unknown != null) { Console.WriteLine("no key " + unknown); break; }
				KeyCode[] keys = Array.ConvertAll(words[1].Split('+'), k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true));
				foreach (KeyCode k in keys) Input.SetKey(k, true);
				Frames(page, System.Math.Max(1, Seconds(words, 2)));
				for (int i = keys.Length - 1; i >= 0; i--) { Input.SetKey(keys[i], false); Frames(page, 1); }
				break;
			case "click":
				// A table cell is named as ButtonManager subscribes it: "name(column,row)".
				var cell = System.Text.RegularExpressions.Regex.Match(words[1], @"^(.+)\((\d+),(\d+)\)$");
				string id = cell.Success ? cell.Groups[1].Value : words[1];
				if (!Master2D.HasElement2D(id)) { Console.WriteLine("no element " + words[1]); break; }
				Rect r = cell.Success ? Master2D.Rectangle(id, int.Parse(cell.Groups[2].Value), int.Parse(cell.Groups[3].Value)) : Master2D.Rectangle(id);
				Input.SetMousePosition(new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0));
				Input.SetMouseButton(0, true);
				Frames(page, 1);
				Input.SetMouseButton(0, false);
				Frames(page, 1);
				break;
			case "show":
				Console.WriteLine("scene " + EngineHost.CurrentScene);
				foreach (var d in GUI.Draws) Console.WriteLine("  " + d);
				// The HUD camera's visible icons (a text texture shows its text) and the sounds playing.
				// A bar's fill (its material's _Progress) and a sound's volume below 1 follow them.
				foreach (HUDIcon icon in UnityEngine.Object.FindObjectsOfType(typeof(HUDIcon))) {
					if (!icon.visible) continue;
					Material m = icon.renderer != null ? icon.renderer.sharedMaterial : null;
					Console.WriteLine("  " + new GUI.DrawRecord { kind = "hud", rect = icon.rectangleSettings.rect, enabled = true, color = new Color(1, 1, 1, icon.alpha),
						text = icon.texture is RenderTexture ? icon.texture.name : null, texture = icon.texture is RenderTexture ? null : icon.texture.name }
						+ (m != null && m.HasProperty("_Progress") ? " fill=" + Number(m.GetFloat("_Progress")) : ""));
				}
				foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
					if (a.isPlaying) Console.WriteLine("  sound " + a.clip.name + (a.volume < 1 ? " volume=" + Number(a.volume) : ""));
				foreach (Combatant c in UnityEngine.Object.FindObjectsOfType(typeof(Combatant)))
					Console.WriteLine("  combatant " + c.colour + " " + c.GetComponent<CharacterInfo>().name + " health " + c.currentHealth + " " + c.currentCombatAction + " at " + c.worldPosition);
				// The screen, the time scale, the quality level and the image effects it leaves on.
				var effects = (QualityDependentImageEffects)UnityEngine.Object.FindObjectOfType(typeof(QualityDependentImageEffects));
				Console.WriteLine("  screen " + Screen.width + "x" + Screen.height + " time scale " + Number(Time.timeScale) + " quality " + QualitySettings.names[QualitySettings.GetQualityLevel()]
					+ (effects != null ? " effects" + string.Concat(Array.ConvertAll(Array.FindAll(effects.allEffects, e => e.enabled), e => " " + e.GetType().Name)) : ""));
				break;
			case "page":
				// The page's own script, e.g. page GetUnity().SendMessage('PauseScreen', 'SetPaused', 'true')
				page.Eval(line.Trim().Substring(4));
				break;
			case "quit":
				return;
			default:
				Console.WriteLine("unknown command " + words[0]);
				break;
			}
		}
	}

	static string Number(float f) { return f.ToString("0.######", CultureInfo.InvariantCulture); }

	static int Seconds(string[] words, int at) {
		float s = words.Length > at ? float.Parse(words[at], CultureInfo.InvariantCulture) : 0f;
		return (int)System.Math.Round(s / EngineHost.FrameTime);
	}

	static void Frames(Page page, int n) {
		for (int i = 0; i < n; i++) {
			page.Flush();
			EngineHost.Frame();
		}
	}
}
