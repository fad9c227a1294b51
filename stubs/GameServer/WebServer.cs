// Stand-in for the game's web site and API on 127.0.0.1: the page, files from the data folder, bundles and api/*, state in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace GameServer {
	public class WebServer : IDisposable {
		// The key the game signs with (GameService.apiKey); requests are checked and scores signed with it.
		const string ApiKey = "YOUR_API_KEY";

		class Achievement {
			public int id, max_progress, repeatable, score, progress;
		}

		class Rule {
			public string dwarf, unlocks;
			public int achievement;
		}

		readonly string dataDir;
		readonly List<Achievement> achievements = new List<Achievement>();
		readonly List<Rule> rules = new List<Rule>();
		readonly HashSet<string> characters = new HashSet<string>();
		readonly List<(int score, int gamemode)> scores = new List<(int, int)>();
		HttpListener listener;
		public string BaseUrl;

		public WebServer(string dataDir) {
			this.dataDir = Path.GetFullPath(dataDir);
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "achievements.json"))))
				foreach (JsonElement a in doc.RootElement.EnumerateArray())
					achievements.Add(new Achievement { id = a.GetProperty("id").GetInt32(), max_progress = a.GetProperty("max_progress").GetInt32(),
						repeatable = a.GetProperty("repeatable").GetInt32(), score = a.GetProperty("score").GetInt32() });
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(dataDir, "unlocks.json")))) {
				foreach (JsonElement c in doc.RootElement.GetProperty("characters").EnumerateArray())
					characters.Add(c.GetString());
				foreach (JsonElement r in doc.RootElement.GetProperty("rules").EnumerateArray())
					rules.Add(new Rule { dwarf = r.GetProperty("dwarf").GetString(), unlocks = r.GetProperty("unlocks").GetString(),
						achievement = r.GetProperty("achievement").GetInt32() });
			}
		}

		// Picks a free loopback port; returns the base url "http://127.0.0.1:PORT/".
		public string Start() {
			for (int attempt = 0; ; attempt++) {
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int p = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try {
					listener.Start();
					BaseUrl = "http://127.0.0.1:" + p + "/";
					break;
				} catch (HttpListenerException) {
					listener.Close();
					if (attempt > 5)
						throw;
				}
			}
			Task.Run(Loop);
			return BaseUrl;
		}

		public void Dispose() {
			if (listener != null)
				listener.Close();
			listener = null;
		}

		async Task Loop() {
			HttpListener l = listener;
			while (l.IsListening) {
				HttpListenerContext ctx;
				try {
					ctx = await l.GetContextAsync();
				} catch (Exception) {
					return;
				}
				try {
					lock (this)
						Handle(ctx.Request, ctx.Response);
				} catch (Exception e) {
					Reply(ctx.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
			}
		}

		void Handle(HttpListenerRequest req, HttpListenerResponse res) {
			string path = req.Url.AbsolutePath.TrimStart('/');
			bool post = req.HttpMethod == "POST";
			if (path == "" || path == "index.html") {
				Reply(res, 200, "text/html", Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><title>Game</title></head><body><div id=\"unityPlayer\"></div></body></html>"));
			} else if (path == "load/dictionary") {
				// Localization asks for "load/dictionary?language=us"; the file is external/text/<language>.localization.json.txt.
				string lang = req.QueryString["language"] ?? "";
				SendFile(res, lang.All(char.IsLetter) ? "external/text/" + lang + ".localization.json.txt" : null);
			} else if (path.StartsWith("bundles/") && path.EndsWith(".bundle")) {
				// Bundles.Load asks for bundles/Char_<Name>.bundle; the player maps the name to a prefab.
				string name = Path.GetFileNameWithoutExtension(path);
				if (name.StartsWith("Char_") && characters.Contains(name.Substring(5).ToLower()))
					Reply(res, 200, "application/octet-stream", Encoding.ASCII.GetBytes(name));
				else
					Reply(res, 404, "text/plain", Encoding.ASCII.GetBytes("no bundle"));
			} else if (path == "api/achievements" && !post) {
				// AchievementsData parses with dynamic conversion: every number is sent as a string.
				Json(res, 200, new { results = achievements.Select(a => new { id = a.id.ToString(), max_progress = a.max_progress.ToString(),
					repeatable = a.repeatable.ToString(), score = a.score.ToString(), progress = a.progress.ToString() }) });
			} else if (path == "api/achievements") {
				JsonElement data;
				if (!Signed(req, res, out data))
					return;
				Achievement a = achievements.Find(x => x.id.ToString() == data.GetProperty("achievement_id").GetString());
				if (a == null) {
					Json(res, 404, new { status = "ERROR" });
					return;
				}
				bool wasDone = a.progress >= a.max_progress;
				a.progress = Math.Min(a.max_progress, a.progress + data.GetProperty("amount").GetInt32());
				bool complete = !wasDone && a.progress >= a.max_progress;
				int progress = a.progress;
				Console.WriteLine("[server] achievement " + a.id + ": " + progress + "/" + a.max_progress + (complete ? " complete" : ""));
				// A repeatable achievement starts over once completed.
				if (complete && a.repeatable == 1)
					a.progress = 0;
				Json(res, 200, new { status = "OK", progress, complete = complete ? "1" : "", score = a.score, signature = Sign(a.score.ToString()) });
			} else if (path == "api/scores" && post) {
				JsonElement data;
				if (!Signed(req, res, out data))
					return;
				scores.Add((data.GetProperty("score").GetInt32(), data.GetProperty("gamemode").GetInt32()));
				Console.WriteLine("[server] leaderboard: " + string.Join(", ", scores.Select(s => s.score + " (mode " + s.gamemode + ")")));
				Json(res, 200, new { status = "OK" });
			} else if (path == "api/unlocked") {
				// UnlocksData parses numbers as numbers: progress of the mastery achievement against its maximum.
				Json(res, 200, new { results = rules.Select(r => {
					Achievement a = achievements.Find(x => x.id == r.achievement);
					return new { r.dwarf, r.unlocks, a.progress, a.max_progress };
				}) });
			} else {
				SendFile(res, post ? null : path);
			}
		}

		// Reads the form fields data and signature (as WWWForm posts them) and checks the HMAC; replies 403 when it fails.
		bool Signed(HttpListenerRequest req, HttpListenerResponse res, out JsonElement data) {
			data = default(JsonElement);
			string body;
			using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			NameValueCollection form = HttpUtility.ParseQueryString(body);
			string json = form["data"];
			if (json == null || form["signature"] != Sign(json)) {
				Json(res, 403, new { status = "ERROR", message = "bad signature" });
				return false;
			}
			using (JsonDocument doc = JsonDocument.Parse(json))
				data = doc.RootElement.Clone();
			return true;
		}

		// Lowercase hex HMAC-SHA256 of the ASCII text under the ASCII key, as RequestAuth.GetSignature.
		static string Sign(string text) {
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.ASCII.GetBytes(ApiKey)))
				return Convert.ToHexStringLower(hmac.ComputeHash(Encoding.ASCII.GetBytes(text)));
		}

		void SendFile(HttpListenerResponse res, string relative) {
			string file = relative == null ? null : Path.GetFullPath(Path.Combine(dataDir, relative));
			if (file == null || !file.StartsWith(dataDir + Path.DirectorySeparatorChar) || !File.Exists(file)) {
				Reply(res, 404, "text/plain", Encoding.ASCII.GetBytes("not found"));
				return;
			}
			string type = file.EndsWith(".png") ? "image/png" : file.EndsWith(".html") ? "text/html" : "text/plain";
			Reply(res, 200, type, File.ReadAllBytes(file));
		}

		static void Json(HttpListenerResponse res, int code, object body) {
			Reply(res, code, "application/json", JsonSerializer.SerializeToUtf8Bytes(body));
		}

		static void Reply(HttpListenerResponse res, int code, string type, byte[] body) {
			res.StatusCode = code;
			res.ContentType = type;
			res.ContentLength64 = body.Length;
			res.OutputStream.Write(body, 0, body.Length);
			res.Close();
		}
	}
}
