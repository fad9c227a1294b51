/*
 * Checks scoring, achievements and the leaderboard. ScoringTests run whole matches through
 * Play.Run and read the points floaters, the result screen and the server's log lines.
 * ScoringRuleTests build a small scene with two fighters and the managers, then raise hit events
 * straight into Scoring. They check the points for each difficulty, action and contact, and the
 * comments. Each rule test reloads the scene both in its constructor and in Dispose, so no
 * fighters or scores carry over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Scoring, achievements and the leaderboard from the start program: Thorin (the player) against Balin on Easy, attacking
// vertically until the match ends. The server stand-in logs each achievement step and its leaderboard.
public class ScoringTests {
	/// <summary>
	/// Walks right towards Balin, then attacks vertically 50 times, about 1.5 s apart, showing the
	/// HUD after each attack.
	/// </summary>
	static readonly string Bout = "key RightArrow 0.5\n" + string.Concat(Enumerable.Repeat("key X 0.1\nwait 0.5\nshow\nwait 0.9\n", 50));
	static readonly string Match = Play.ToFight + Bout + "show\n";

	/// <summary>
	/// Takes the number in the last label drawn at that place, which is the final value.
	/// </summary>
	static int Result(string output, string element) { return int.Parse(Regex.Matches(output, Regex.Escape(element) + " \"(\\d+)\"").Last().Groups[1].Value); }
	/// <summary>
	/// Lists each progress count the server logged for one achievement, in order.
	/// </summary>
	static int[] Steps(string output, int id) { return Regex.Matches(output, @"\[server\] achievement " + id + @": (\d+)/").Select(m => int.Parse(m.Groups[1].Value)).ToArray(); }

	[Fact]
	public void HitsFloatTheirPointsAndTheResultScreenShowsThemWithTheAchievementBonus() {
		string output = Play.Run(Match);
		// A vertical hit on Easy: 50 x 1.2^1.2 (its damage ratio), rounded up to 65.
		Assert.Matches(@"hud \(375,\d+ 200x50\) ""\+65 """, output);
		// Adds up the score of every completed achievement in the server traffic.
		int bonus = Regex.Matches(output, @"""complete"":""1"",""score"":(\d+)").Sum(m => int.Parse(m.Groups[1].Value));
		Assert.Equal(350, bonus);
		// Total = 65 x the player's successful attacks + the bonus; for example 10 hits give 650 +
		// 350 = 1000.
		Assert.Equal(65 * Result(output, "label (380,150 50x30)") + bonus, Result(output, "label (375,45 200x40)"));
	}

	[Fact]
	public void RoundsBlocksAndSidestepsAdvanceAchievementsAnUnlockPopsUpAndARematchCountsEachEventOnce() {
		// Puts a block and a sidestep before the attacks, then plays a rematch with the same bout.
		string output = Play.Run(Match.Replace("key RightArrow 0.5\n", "key RightArrow 0.5\nkey C 1\nkey UpArrow 0.3\n")
			+ "click RESULTSCREEN_REMATCH\nwait 2\nkey Space\nwait 3\n" + Bout);
		foreach (string s in new[] { "hud (310,395 80x80) tex=achievement_rookie", "hud (400,395 240x30) \"Achievement \\nunlocked! \"",
			"hud (400,430 240x40) \"Rookie \"", "sound achievementUnlocked", "\"+100 \"", "[server] achievement 20: 1/10", "[server] achievement 18: 1/20" })
			Assert.Contains(s, output);
		// Skilled Fighter: one step per round won, two rounds a match; Eager to Learn: one per round played.
		Assert.Equal(new[] { 1, 2, 3, 4 }, Steps(output, 15));
		Assert.Equal(new[] { 1, 2, 3, 4 }, Steps(output, 19));
	}

	[Fact]
	public void TheMatchTotalGoesToTheLeaderboardAndWithoutTheServerTheGamePlaysOnAndPostsNothing() {
		string output = Play.Run(Match);
		// The leaderboard receives the result screen's total, in mode 0.
		Assert.Contains("[server] leaderboard: " + Result(output, "label (375,45 200x40)") + " (mode 0)", output);
		Assert.Contains("Posted score to leaderboard", output);
		// The second run's base_url is not the test server, yet the match still reaches the result
		// screen with a score and prints no reply and no server log line.
		output = Play.Run(Match, "--query \"language=us&base_url=http://127.0.0.1:9/&cdn_url={server}\"");
		Assert.Contains("scene ResultScreen", output);
		Assert.True(Result(output, "label (375,45 200x40)") > 0);
		Assert.DoesNotContain("Response:", output);
		Assert.DoesNotContain("[server]", output);
	}
}

// The scoring rules, in-process: two fighters from the player's prefabs (blue under the player) with Scoring and the
// difficulty under "Managers", hit events raised as the fighters' weapons raise them.
[Collection("Engine")]
public class ScoringRuleTests : IDisposable {
	/// <summary>
	/// Registers the fighter prefabs and a scene holding the events, cutscene, arena and managers
	/// that Scoring finds.
	/// </summary>
	static ScoringRuleTests() {
		Fighter.Register();
		EngineHost.AddScene("ScoringRules", () => {
			new GameObject("GameEvents").AddComponent<GameEvents>();
			new GameObject("CutsceneManager") { tag = "CutsceneManager" }.AddComponent<CutsceneManager>();
			new GameObject("Arena") { tag = "Arena" }.AddComponent<Arena>().radius = 6;
			var managers = new GameObject("Managers") { tag = "Managers" };
			managers.AddComponent<DifficultyGUI>();
			var manager = managers.AddComponent<CombatantManager>();
			manager.flockCreator = managers.AddComponent<FlockCreator>();
			managers.AddComponent<Scoring>().combatantManager = manager;
			managers.AddComponent<BindingGame>();
		});
	}

	readonly Combatant blue, red;
	readonly DifficultyGUI difficulty;
	readonly Scoring scoring;

	public ScoringRuleTests() {
		// Set before the load so the scene starts on Easy.
		DifficultyGUI.mainMode = DifficultyGUI.Mode.Easy;
		Application.LoadLevel("ScoringRules");
		EngineHost.Frame();
		GameObject Spawn(string name, float x) { return (GameObject)UnityEngine.Object.Instantiate(Fighter.Prefab(name), new Vector3(x, 0, 0), Quaternion.identity); }
		GameObject b = Spawn("Thorin", -3), r = Spawn("Balin", 3);
		var managers = GameObject.FindWithTag("Managers");
		// Red is passed first and blue second; blue is the player.
		managers.GetComponent<CombatantManager>().AssignColours(r, b);
		(blue, red) = (b.GetComponent<Combatant>(), r.GetComponent<Combatant>());
		(difficulty, scoring) = (managers.GetComponent<DifficultyGUI>(), managers.GetComponent<Scoring>());
		// Starts the game so that Scoring counts hits.
		GameEvents.OnGameStateEvent(GameEventType.GameStarted);
		EngineHost.Frame();
	}
	public void Dispose() {
		Application.LoadLevel("ScoringRules");
		EngineHost.Frame();
	}

	/// <summary>
	/// Base damage is 10, so weaponDamage 10 x ratio gives that damage ratio.
	/// </summary>
	void Raise(Combatant attacker, CombatActionType action, WeaponContacts.WeaponContactType contact, float ratio = 1) {
		var other = attacker == blue ? red : blue;
		GameEvents.OnCombatHitEvent(new CombatHitEvent(attacker, other, action, contact, 10) { weaponDamage = 10 * ratio });
	}

	[Fact]
	public void TheAttackerScoresBlocksAndHitsCountersMoreHitsByDamageRatioAllByDifficultyRoundedUpToFive() {
		var E = DifficultyGUI.Mode.Easy; var N = DifficultyGUI.Mode.Normal; var H = DifficultyGUI.Mode.Hard;
		var block = WeaponContacts.WeaponContactType.Block; var hit = WeaponContacts.WeaponContactType.Hit;
		// Hits on Easy follow 50 x ratio^1.2, rounded up to five: ratio 2 gives 114.9, so 115;
		// ratio 0.5 gives 21.8, so 25.
		var cases = new (DifficultyGUI.Mode mode, CombatActionType action, WeaponContacts.WeaponContactType contact, float ratio, int points)[] {
			(E, CombatActionType.AttackVertical, block, 1, 10), (N, CombatActionType.AttackVertical, block, 1, 15), (H, CombatActionType.AttackHorizontal, block, 1, 15),
			(E, CombatActionType.CounterHorizontal, block, 1, 25), (N, CombatActionType.CounterVertical, block, 1, 35), (H, CombatActionType.EvadedCounter, block, 1, 45),
			(E, CombatActionType.AttackHorizontal, hit, 1, 50), (N, CombatActionType.AttackHorizontal, hit, 1, 65), (H, CombatActionType.PowerAttackVertical, hit, 1, 75),
			(E, CombatActionType.AttackHorizontal, hit, 2, 115), (E, CombatActionType.AttackHorizontal, hit, 0.5f, 25), (N, CombatActionType.CounterVertical, hit, 0.5f, 55),
			(H, CombatActionType.CounterHorizontal, hit, 1, 150), (E, CombatActionType.EvadedCounter, hit, 1, 150), (N, CombatActionType.EvadedCounter, hit, 1, 190),
			(H, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Parry, 1, 0), (H, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Evade, 1, 0),
			(H, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Sidestep, 1, 0), (H, CombatActionType.CounterVertical, WeaponContacts.WeaponContactType.Miss, 1, 0) };
		foreach (var c in cases) {
			difficulty.currentMode = c.mode;
			int before = Scoring.playerLog.score;
			Raise(blue, c.action, c.contact, c.ratio);
			// The message names the case and what it scored.
			Assert.True(c.points == Scoring.playerLog.score - before, c + " scored " + (Scoring.playerLog.score - before));
		}
		// The computer's hit scores for the computer only; the player's published total adds the achievement bonus.
		int player = Scoring.playerLog.score, shown = 0;
		scoring.onScoreUpdated.Subscribe((c, score) => { if (c.isPlayer) shown = score; });
		Raise(red, CombatActionType.AttackHorizontal, hit);
		// The mode is still Hard from the last case, and red's horizontal hit there scores 75, for
		// the computer only.
		Assert.Equal((player, 75), (Scoring.playerLog.score, Scoring.enemyLog.score));
		Raise(blue, CombatActionType.AttackHorizontal, block);
		// The published player total is the player's score plus blue's Hard block (15) plus the
		// achievement score.
		Assert.Equal(player + 15 + Achievements.score, shown);
	}

	[Fact]
	public void CommentsMarkParryStreaksDodgesRepeatedBlocksAndCounters() {
		var comments = new List<string>();
		// Drops the first eight characters of each comment and marks the computer's with "cpu ".
		scoring.onComment.Subscribe((c, comment) => comments.Add((c.isPlayer ? "" : "cpu ") + comment.Substring(8)));
		foreach (var contact in "Parry Parry Parry Parry Evade Hit Parry Block Block Sidestep Block".Split(' '))
			Raise(red, CombatActionType.AttackHorizontal, Enum.Parse<WeaponContacts.WeaponContactType>(contact));
		Raise(blue, CombatActionType.CounterHorizontal, WeaponContacts.WeaponContactType.Hit);
		Raise(blue, CombatActionType.EvadedCounter, WeaponContacts.WeaponContactType.Hit);
		Raise(blue, CombatActionType.CounterVertical, WeaponContacts.WeaponContactType.Block);
		Raise(blue, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Block);
		// Red's attacks produce the first four comments for the player; blue's two counter hits
		// and counter block give the next three, and red blocking blue's plain attack is the last.
		Assert.Equal(new[] { "great", "perfect", "greatDodge", "earlyBlock", "counter", "specialCounter", "counter", "cpu earlyBlock" }, comments);
	}
}
