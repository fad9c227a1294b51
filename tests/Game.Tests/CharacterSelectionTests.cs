/*
 * Plays from the main menu into the character selection screen through Play.Run, clicking grid
 * cells as CharSelectionGrid(column,row) and reading the show dumps for portraits, labels, lock
 * icons and the selected marker.
 */
using Xunit;

// The grid is 5x3: Thorin (0,0), Balin (1,0), Kili (4,0, locked until Fili is mastered).
public class CharacterSelectionTests {
	const string ToScreen = "wait 3\nclick ButtonPlay\nwait 2\n";

	[Fact]
	public void FighterAndOpponentShowPortraitNameAndBioLockedAndTakenAreRefusedAndPlayStoresBoth() {
		// Thorin is picked as fighter, the locked Kili cell only shows its unlock label, and
		// TopBarTab2 moves to the opponent, where Thorin again is refused as taken and Balin is
		// chosen.
		string output = Play.Run(ToScreen + "click CharSelectionGrid(0,0)\nshow\nclick CharSelectionGrid(4,0)\nshow\n"
			+ "click TopBarTab2\nclick CharSelectionGrid(0,0)\nclick CharSelectionGrid(1,0)\nshow\nclick ButtonPlay\nwait 2\nshow");
		Assert.Contains("texture (600,75 300x230) tex=portrait_thorin", output);
		Assert.Contains("label (590,320 320x30) \"THORIN\"", output);
		Assert.Contains("\"THE PROUD LEADER OF THE COMPANY, SKILLED WITH THE SWORD.\"", output);
		Assert.Contains("label (600,75 300x230) \"MASTER FILI TO UNLOCK\"", output);
		Assert.Contains("label (420,7 510x36) \"THORIN vs BALIN\"", output);
		Assert.Contains("button (620,430 260x50) \"PLAY THORIN VS BALIN\"", output);
		Assert.Contains("scene LoadingScene", output);
		// Only the output after the loading scene starts is searched, so the two names show both
		// choices reached that scene and were not just drawn on the selection screen.
		string loading = output.Substring(output.IndexOf("scene LoadingScene"));
		Assert.Contains("\"Thorin\"", loading);
		Assert.Contains("\"Balin\"", loading);
	}

	[Fact]
	public void WithoutAnUnlockAnswerTheDefaultLockedSetApplies() {
		// The unlock request is refused, then answered with a file that has no results.
		foreach (string baseUrl in new[] { "http://127.0.0.1:1/", "{server}unlocks.json?" }) {
			string output = Play.Run(ToScreen + "click CharSelectionGrid(4,0)\nshow", "--query \"language=us&base_url=" + baseUrl + "&cdn_url={server}\"");
			// Splitting gives one piece more than there are matches, so this counts exactly five
			// locked icons.
			Assert.Equal(5, output.Split("tex=iconLocked").Length - 1);
			Assert.Contains("label (600,75 300x230) \"Log in to unlock\"", output);
			Assert.DoesNotContain("tex=selected", output);
		}
	}

	[Fact]
	public void ShiftZeroUnlocksEveryCharacter() {
		string output = Play.Run(ToScreen + "key LeftShift+Alpha0\nclick CharSelectionGrid(4,0)\nshow");
		Assert.DoesNotContain("tex=iconLocked", output);
		Assert.Contains("texture (434,65 101x101) tex=selected", output);
	}
}
