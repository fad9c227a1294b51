// Test helper: starts the player as a new user would, feeds it commands and returns what it printed.
using System.Diagnostics;
using System.IO;

static class Play {
	// The walk from the menu to the loading screen: Thorin (the player) against Balin, then the selection's Play button.
	public const string ToLoading = "wait 3\nclick ButtonPlay\nwait 2\nclick CharSelectionGrid(0,0)\nclick TopBarTab2\nclick CharSelectionGrid(1,0)\nclick ButtonPlay\nwait 2\n";
	// On to the fight on Easy (a show of the loading screen as it is chosen), the intro skipped.
	public const string ToFight = ToLoading + "click DifficultySelectorEasy\nshow\nwait 2\nkey Space\nwait 3\n";

	// Each run keeps its settings in a file of its own, unless the test hands one on from run to run.
	public static string Run(string script, string args = "", string prefs = null) {
		bool own = prefs == null;
		if (own) prefs = Path.GetTempFileName();
		var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" --prefs \"" + prefs + "\" " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = Path.GetDirectoryName(typeof(Program).Assembly.Location)
		};
		try {
			using (Process p = Process.Start(start)) {
				var error = p.StandardError.ReadToEndAsync();
				p.StandardInput.Write(script + "\nquit\n");
				p.StandardInput.Close();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output + error.Result;
			}
		} finally {
			if (own) File.Delete(prefs);
		}
	}
}
