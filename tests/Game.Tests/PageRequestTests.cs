/*
 * Runs in-process checks of the page and server requests and of helpers no scene calls. These
 * cover script requests, cancelling and pausing, page parameters, character downloads, the support
 * helpers, external images, saved flags, config parsing, stat bars and the HUD score display. One
 * web server, serving the test data folder, is started per class by the fixture and stopped when
 * the class ends. The constructor runs before every test. It points the page address at that
 * server, builds a Page from a query holding the same URL, resets the time scale and loads an
 * empty scene. Until and Wait move the game forward by running frames through that Page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

// The page requests and the public calls that no scene makes, run in-process on the stand-in engine with the page
// stand-in and the server stand-in (one collection: the engine is static). Each test starts in an empty scene.
[Collection("Engine")]
public class PageRequestTests : IClassFixture<PageRequestTests.Server> {
	/// <summary>
	/// xUnit creates this fixture once for the class and disposes it after the last test.
	/// </summary>
	public class Server : IDisposable {
		public readonly GameServer.WebServer Web = new GameServer.WebServer(Path.Combine(AppContext.BaseDirectory, "data"));
		public readonly string Url;
		public Server() {
			// Start returns the server's base URL, which both the page address and the query use.
			Url = Web.Start();
			EngineHost.AddScene("PageRequestTests", () => { });
		}
		public void Dispose() { Web.Dispose(); }
	}

	readonly string url;
	readonly Page page;

	public PageRequestTests(Server server) {
		url = server.Url;
		// Support.absoluteAddress is read from this, which is why it must equal url.
		EngineHost.AbsoluteURL = url + "index.html";
		page = new Page("language=us&base_url=" + url + "&cdn_url=" + url);
		// Timers and fades run at normal speed whatever an earlier test left the scale at.
		Time.timeScale = 1;
		Application.LoadLevel("PageRequestTests");
		// Even Wait(0) runs one frame, enough for the scene load to take effect.
		Wait(0);
	}

	bool Until(Func<bool> done) { return page.RunUntil(done); }
	/// <summary>
	/// Runs 1 + seconds / FrameTime frames, truncated; the condition is never true, so every frame
	/// runs.
	/// </summary>
	void Wait(float seconds) { page.RunUntil(() => false, 1 + (int)(seconds / EngineHost.FrameTime)); }
	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void ARawScriptsReplyThroughTheCallbackComesBackAndParses() {
		// The script sums to 6 and replies through cb with a JSON object whose code 1 maps to
		// SUCCESS.
		var request = new RawJSRequest("var sum = [1, 2, 3].reduce(function(a, b) { return a + b; }); cb(JSON.stringify({ code: 1, message: 'ok', data: sum }));");
		request.Start();
		Assert.True(Until(() => request.state == RequestState.DONE));
		ResponseObject reply = ResponseObject.Create((Hashtable)JSON.JsonDecode(request.result));
		// The number comes back from the JSON decoder as a float, 6f.
		Assert.Equal((ResponseObject.ResponseCode.SUCCESS, "ok", (object)6f), (reply.code, reply.message, reply.data));
		// The request's receiver object, named after its id, is gone once the request is done.
		Assert.Null(GameObject.Find("JSRequest_" + request.id));
	}

	[Fact]
	public void ACancelledRequestEndsCancelledWithoutCompletingAndDropsItsReceiver() {
		// No callback ever comes, so the request stays PENDING until it is cancelled.
		var request = new RawJSRequest("/* the page never calls back */");
		bool completed = false, cancelled = false;
		request.onComplete += r => completed = true;
		request.onCancelled += r => cancelled = true;
		request.Start();
		Wait(0.5f);
		Assert.Equal(RequestState.PENDING, request.state);
		request.Cancel();
		Wait(0.5f);
		Assert.Equal((RequestState.CANCELLED, true, false), (request.state, cancelled, completed));
		Assert.Null(GameObject.Find("JSRequest_" + request.id));
	}

	class Steps : Request<int> {
		/// <summary>
		/// The result goes up by one each frame until it reaches 30, so its value shows how many
		/// steps have run.
		/// </summary>
		protected override IEnumerator DoHandle() { for (result = 0; result < 30; result++) yield return null; }
	}

	[Fact]
	public void APausedRequestHoldsItsStepUntilUnpaused() {
		var request = new Steps();
		request.Start();
		Wait(0.2f);
		request.Pause();
		// Read straight after Pause; two seconds later the result must still be the same step.
		int held = request.result;
		Wait(2);
		Assert.Equal((RequestState.PAUSED, held), (request.state, request.result));
		request.Unpause();
		Assert.True(Until(() => request.state == RequestState.DONE));
	}

	[Fact]
	public void APageParameterKeepsAnEscapedAmpersandAndEqualsSign() {
		// The whole query is escaped once more, as a page would pass it. After one decode the
		// pairs split on & and =, and only then does "Ann%26Bo%3D1" decode to "Ann&Bo=1".
		ParameterGetter.instance.ReceiveParameters(Uri.EscapeDataString("player=Ann%26Bo%3D1&lang=us"));
		Assert.Equal(("Ann&Bo=1", "us"), (ParameterGetter.GetParameter("player"), ParameterGetter.GetParameter("lang")));
	}

	[Fact]
	public void AFailedCharacterDownloadLeavesItsHandleUnfinishedAndALaterRequestDownloadsAgain() {
		var provider = Add<CharacterProvider>("CombatantManager");
		provider.GetDwarf("Nobody", out DwarfHandle first);
		// The bundle exists while the download runs and disappears when it fails.
		Assert.True(Bundles.Has("Char_Nobody") && Until(() => !Bundles.Has("Char_Nobody")));
		provider.GetDwarf("Nobody", out DwarfHandle again);
		Assert.True(Bundles.Has("Char_Nobody") && Until(() => !Bundles.Has("Char_Nobody")));
		// A failed download finishes neither handle, and the second call downloads again instead
		// of reusing the first.
		Assert.False(first.finished || again.finished);
	}

	class UnlockedRequest : WWWRequest<Hashtable> {
		/// <summary>
		/// The address is built from the page's base address, which is the test server.
		/// </summary>
		protected override WWW CreateRequest() { return new WWW(Support.absoluteAddress + "api/unlocked"); }
		protected override Hashtable ParseResponse(string message) { return (Hashtable)JSON.JsonDecode(message); }
	}

	[Fact]
	public void AWWWRequestToTheServerReturnsItsAnswerParsed() {
		var request = new UnlockedRequest();
		request.Start();
		Assert.True(Until(() => request.state == RequestState.DONE));
		// The reply holds a "results" array; its first entry names the dwarf and what it unlocks.
		var first = (Hashtable)((ArrayList)request.result["results"])[0];
		Assert.Equal(("gloin", "oin"), ((string)first["dwarf"], (string)first["unlocks"]));
	}

	[Fact]
	public void SupportHashesBuildsQueriesFindsThePageAddressAndReadsReplyCodes() {
		Assert.Equal(url, Support.absoluteAddress);
		// The hash is the lowercase hex SHA-256 of the data with hashKey appended.
		Assert.Equal(Convert.ToHexStringLower(SHA256.HashData(Encoding.ASCII.GetBytes("score=5" + Support.hashKey))), Support.GetHash("score=5"));
		// The space is encoded as '+', and pairs keep their insertion order.
		Assert.Equal("?name=Ann+B&lang=us", Support.MakeQuery(new Dictionary<string, string> { { "name", "Ann B" }, { "lang", "us" } }));
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "{\"code\": 1, \"message\": \"ok\"}");
		WWW success = new WWW(new Uri(file).AbsoluteUri), other = new WWW("api/unlocked"), missing = new WWW("api/none");
		Assert.True(Until(() => success.isDone && other.isDone && missing.isDone));
		// Only the file whose JSON has code 1 counts as a success; the server's unlocked reply and
		// the missing path do not.
		Assert.Equal((true, false, false), (Support.IsSuccessfulRequest(success), Support.IsSuccessfulRequest(other), Support.IsSuccessfulRequest(missing)));
		Assert.True(new Version("2.0,1").OlderThen(2, 1));
	}

	[Fact]
	public void ExternalImagesHandsBackAServedBillboardAndAPlaceholderForAMissingOne() {
		var images = Add<ExternalImages>("ExternalImages");
		images.imagesToLoad = new List<ExternalImages.Image> {
			new ExternalImages.Image { identifier = "billboard", fileName = "billboard.png" },
			new ExternalImages.Image { identifier = "poster", fileName = "poster.png" } };
		images.StartCoroutine(images.Initialize());
		Assert.True(Until(() => ExternalImages.loadingFinished));
		Texture2D served = ExternalImages.GetImage("billboard"), missing = ExternalImages.GetImage("poster");
		// The served billboard is 300x100; the missing poster gets a 2x2 placeholder whose pixels
		// are clear.
		Assert.Equal((300, 100, 2, 2), (served.width, served.height, missing.width, missing.height));
		Assert.Equal(Color.clear, missing.GetPixel(0, 0));
	}

	[Fact]
	public void PlayerSaveDataFlagsStartOnAndKeepWhatIsSetThroughThePrefs() {
		// On fresh prefs the flags start as true.
		Assert.True(PlayerSaveData.firstGameplay);
		PlayerSaveData.firstGameplay = false;
		PlayerSaveData.firstSewerVisit_Own = false;
		// Setting one flag changes neither the other flags nor the stored value's type: it is
		// saved as the string "False".
		Assert.Equal((false, false, true, "False"), (PlayerSaveData.firstGameplay, PlayerSaveData.firstSewerVisit_Own, PlayerSaveData.firstSewerVisit_Friend, PlayerPrefs.GetString("_firstgame_", null)));
		PlayerSaveData.ResetGameplayData();
		// ResetGameplayData sets the flags back to true.
		Assert.True(PlayerSaveData.firstGameplay && PlayerSaveData.firstSewerVisit_Own);
	}

	public class Move : JSORM { public string name; public float damage; }
	/// <summary>
	/// The fields cover an int, a bool, an enum read by name, a list of ints, a list, a dictionary
	/// and a single nested object.
	/// </summary>
	public class Rules : JSORM {
		public int rounds; public bool tutorial; public RequestState state; public List<int> tiers;
		public List<Move> moves; public Dictionary<string, Move> keys; public Move special;
	}

	[Fact]
	public void ConfigModuleParsesAJsonTextIntoItsORMAndStaysUnloadedOnABadOne() {
		var config = new ConfigModule(typeof(Rules), "strings/rules.json");
		config.Load("{\"rounds\": 3, \"tutorial\": true, \"state\": \"DONE\", \"tiers\": [2, 4], \"moves\": [{\"name\": \"slash\", \"damage\": 12.5}]," +
			" \"keys\": {\"z\": {\"name\": \"thrust\", \"damage\": 8}}, \"special\": {\"name\": \"bash\", \"damage\": 20}}");
		var rules = (Rules)config.orm;
		Assert.True(config.loaded);
		Assert.Equal((3, true, RequestState.DONE, "2,4"), (rules.rounds, rules.tutorial, rules.state, string.Join(",", rules.tiers)));
		Assert.Equal(("slash", 12.5f, "thrust", 8f, "bash"), (rules.moves[0].name, rules.moves[0].damage, rules.keys["z"].name, rules.keys["z"].damage, rules.special.name));
		var bad = new ConfigModule(typeof(Rules), "strings/bad.json");
		// Truncated JSON throws, and the module stays unloaded.
		Assert.ThrowsAny<Exception>(() => bad.Load("{\"rounds\": "));
		Assert.False(bad.loaded);
	}

	class StatBars : MonoBehaviour {
		void OnGUI() {
			// A 200-wide bar at 0.25 keeps 50 px at its right end: x 100 + 200 - 50 = 250.
			Stats.SimpleStatBar(new Rect(100, 10, 200, 20), Scenes.Texture("bar"), 0.25f, Stats.DrainDirection.right);
			// The upward bar keeps 50 of its 200 px at the top, at y 100.
			Stats.SimpleStatBar(new Rect(10, 100, 20, 200), Scenes.Texture("bar"), 0.25f, Stats.DrainDirection.up);
		}
	}

	[Fact]
	public void AStatBarShowsTheShareOfItsTextureOnTheSideItDrainsFrom() {
		// The skin is taken before the bars draw, so the check below sees what drawing did to it.
		GUISkin skin = GUI.skin;
		Add<StatBars>("StatBars");
		Wait(0.1f);
		string shown = string.Join("\n", GUI.Draws);
		Assert.Contains("texture (250,10 50x20) tex=bar", shown);
		Assert.Contains("texture (10,100 20x50) tex=bar", shown);
		// The skin every other GUI draws with keeps its scrollbars.
		Assert.Equal("verticalscrollbar", skin.verticalScrollbar.name);
	}

	[Fact]
	public void TheHUDShowsAndFadesScoreAndCommentFadesAHitIndicatorAndLimitsLayerAlpha() {
		// Build runs the setup and hands back the ScoringDisplay it returns.
		var hud = EngineHost.Build(() => {
			var camera = Add<Camera>("Main Camera");
			camera.tag = "MainCamera";
			camera.gameObject.AddComponent<HUDIconLayer>();
			var table = Add<Element2D>("Scoring_Table");
			table.tag = "Element2D";
			(table.identifier, table.rect, table.tableSettings.columns, table.tableSettings.rows) = ("Scoring_Table", new Rect(700, 20, 200, 60), 2, 2);
			Add<Master2D>("Master2D");
			var display = Add<ScoringDisplay>("HUD");
			(display.scoreTitleStyle, display.commentStyle) = (Scenes.Style("score"), Scenes.Style("comment"));
			display.gameObject.AddComponent<HUDLayers>().hudlayers = new[] { new HUDLayers.HUDLayer { id = "health" }, new HUDLayers.HUDLayer { id = "score" } };
			return display;
		});
		// A null combatant still shows the score.
		hud.DisplayScore(null, 120);
		hud.DisplayComment(null, "Parried!");
		HUDHitIndicator hit = HUDHitIndicator.Create(hud.transform, new Vector3(5, 0, 0), new Vector3(475, 250, 0), Scenes.Texture("hit"));
		Wait(1);
		string shown = string.Join("\n", GUI.Draws);
		Assert.Contains("\"+120\"", shown);
		Assert.Contains("\"Parried!\"", shown);
		// One second in, the hit indicator's icon is about halfway through its fade.
		Assert.InRange(hit.GetComponent<HUDIcon>().alpha, 0.4f, 0.6f);
		Wait(2);
		// By three seconds both floaters are drawn with alpha 0.
		Assert.All(GUI.Draws.Where(d => d.text == "+120" || d.text == "Parried!"), d => Assert.Equal(0f, d.color.a));
		// Unity's == reports a destroyed object as null, so the indicator destroyed itself after
		// fading.
		Assert.True(hit == null);

		var layers = hud.GetComponent<HUDLayers>();
		int heard = 0;
		layers.RegisterAlphaUpdate("score", () => heard++);
		layers.AddAlphaModifier(hud, "score", 0.8f);
		layers.AddAlphaModifier(layers, "score", 0.3f);
		// The score layer takes its lowest modifier, 0.3. Health has no modifier and stays at 1.
		// The callback ran once for each of the two changes.
		Assert.Equal((0.3f, 1f, 2), (layers.GetAlpha("score"), layers.GetAlpha("health"), heard));
		layers.RemoveAlphaModifier(layers, "score");
		Assert.Equal(0.8f, layers.GetAlpha("score"));
		// Fades the score layer from 0.8 to 0 over half a second.
		layers.FadeLayer("score", 0, 0.5f);
		Wait(0.25f);
		Assert.InRange(layers.GetAlpha("score"), 0.2f, 0.6f);
		Wait(1);
		Assert.Equal(0f, layers.GetAlpha("score"));
		// The callback also runs on each frame of the fade, giving 15 to 20 calls in all.
		Assert.InRange(heard, 15, 20);
	}
}
