/*
 * Runs the game through Play.Run with a script of commands such as wait, key, click and show, and
 * checks the text it prints: the boot's parameter step finishing before the main menu loads, the
 * menu's drawn items, and both ways from the menu to character selection.
 */
using Xunit;

public class BootAndMenuTests {
	[Fact]
	public void BootAsksThePageDownloadsTheDictionaryAndLoadsTheMenu() {
		string output = Play.Run("wait 3\nkey Up\nshow");
		Assert.Contains("[PG] - Parameters received!", output);
		int done = output.IndexOf("Parameters done!");
		// IndexOf gives -1 for an absent line, so the first condition keeps the ordering check
		// from passing on a missing one.
		Assert.True(done >= 0 && done < output.IndexOf("loading scene MainMenu"));
		// A key name KeyCode lacks is answered and the next command read.
		Assert.Contains("no key Up\n> show", output);
		Assert.DoesNotContain("Error downloading translator", output);
		Assert.Contains("scene MainMenu", output);
	}

	[Fact]
	public void MenuShowsLogoDateAndPlayAndPlayLoadsCharacterSelection() {
		string output = Play.Run("wait 3\nshow\nclick ButtonPlay\nwait 2\nshow");
		Assert.Contains("tex=us.logo.png", output);
		Assert.Contains("label (275,250 400x30) \"In cinemas soon\"", output);
		Assert.Contains("button (375,320 200x60) \"START GAME\"", output);
		Assert.Contains("scene CharacterSelectionScreen", output);
	}

	[Fact]
	public void SpaceLeavesTheMenuAndAMissingLogoGivesTheBuiltInOne() {
		string output = Play.Run("wait 3\nshow\nkey Space\nwait 2\nshow", "--query \"language=de&base_url={server}&cdn_url={server}\"");
		Assert.Matches(@"texture .* tex=logo\s", output);
		Assert.Contains("scene CharacterSelectionScreen", output);
	}
}
