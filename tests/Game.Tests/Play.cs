// Test helper: starts the player as a new user would, feeds it commands and returns what it printed.
using System.Diagnostics;
using System.IO;

static class Play {
	public static string Run(string script, string args = "") {
		var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\" " + args) {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			WorkingDirectory = Path.GetDirectoryName(typeof(Program).Assembly.Location)
		};
		using (Process p = Process.Start(start)) {
			var error = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(script + "\nquit\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + error.Result;
		}
	}
}
