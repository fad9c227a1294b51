/*
 * Runs the game through Play.Run and checks the loading screen and the result screen. It checks
 * that the loading screen shows both fighters, the controls and the difficulty buttons, and that
 * the fight loads only after a difficulty is chosen. It also plays two lost matches on Normal and
 * reads the result screen's statistics, Rematch and Menu.
 */
using System.Text.RegularExpressions;
using Xunit;

public class LoadingAndResultTests {
	[Fact]
	public void LoadingShowsTheFightersAndHintsAndLoadsTheFightOnceADifficultyIsChosen() {
		string output = Play.Run(Play.ToLoading + "wait 3\nshow\nclick DifficultySelectorTutorial\nshow\nwait 2");
		foreach (string s in new[] { "label (100,20 200x30) \"Thorin\"", "label (650,20 200x30) \"Balin\"", "tex=portrait_thorin", "tex=portrait_balin",
			"tex=portraitVsBorder", "\"Move and sidestep\"", "\"Horizontal attack\"", "\"Vertical attack\"", "\"Block\"", "\"Power attack\"", "\"Pause\"",
			"button (95,305 170x50) \"Start with the tutorial\"", "\"Easy\"", "\"Normal\"", "\"Hard\"", "texture (280,320 390x20) tex=loadingInnerBar" })
			Assert.Contains(s, output);
		// Text before this index was printed before the choice.
		int chosen = output.IndexOf("> click DifficultySelectorTutorial");
		// Exactly six hint textures at y 413 are shown before the choice.
		Assert.Equal(6, Regex.Matches(output.Substring(0, chosen), @"texture \(\d+,413 32x32\) tex=hint").Count);
		// The fight scene starts loading only after the click.
		Assert.True(chosen < output.IndexOf("loading scene " + Scenes.FightSceneName));
	}

	[Fact]
	public void AMatchEndsOnTheResultScreenThenRematchPlaysAgainAndMenuGoesBackToTheSelection() {
		// The player stands still on Normal (the Medium button): the computer takes both matches.
		string output = Play.Run(Play.ToLoading + "click DifficultySelectorMedium\nwait 120\nshow\nclick RESULTSCREEN_REMATCH\nwait 120\nshow\nclick RESULTSCREEN_MENU\nwait 2");
		// One "GamesLost Normal" line per lost match: two, from the match and the rematch.
		Assert.Equal(2, Regex.Matches(output, "GamesLost Normal").Count);
		// The result screen, with its score heading and number, is printed once per match.
		Assert.Equal(2, Regex.Matches(output, "scene ResultScreen\n  label \\(375,15 200x30\\) \"Score\"\n  label \\(375,45 200x40\\) \"\\d+\"").Count);
		foreach (string s in new[] { "label (70,110 360x30) \"Thorin\"", "tex=portrait_thorin", "label (520,110 360x30) \"Balin\"", "tex=portrait_balin", "\"Misses\"",
			"\"Successful blocks\"", "(200,150 180x30) \"Successful attacks\"\n", "(650,150 180x30) \"Successful attacks\" tex=statHighlight",
			"(200,255 180x30) \"Hits taken\"\n", "(650,255 180x30) \"Hits taken\" tex=statHighlight" })
			Assert.Contains(s, output);
		// The player's hits taken are the computer's successful attacks.
		Assert.Equal(Regex.Match(output, @"\(380,255 50x30\) ""(\d+)""").Groups[1].Value, Regex.Match(output, @"\(830,150 50x30\) ""(\d+)""").Groups[1].Value);
		int menu = output.IndexOf("> click RESULTSCREEN_MENU");
		// menu > 0 proves the click was echoed; the scene search starts at the click, so only a
		// load after it counts.
		Assert.True(menu > 0 && output.IndexOf("loading scene CharacterSelectionScreen", menu) > menu);
	}
}
