using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game from the example, as a player does, in a new data folder.</summary>
public sealed class Play : IDisposable
{
	public readonly string dataPath = Path.Combine(Path.GetTempPath(), "evolver-test-" + Guid.NewGuid().ToString("N"));

	public Play() => Directory.CreateDirectory(dataPath);

	/// <summary>A saved game to start from: PlayerPrefs.txt lines, e.g. "progression_1_5=1" opens world 1's level 5.</summary>
	public Play(params string[] saved) : this() => File.WriteAllLines(Path.Combine(dataPath, "PlayerPrefs.txt"), saved);

	/// <summary>Runs the example with these commands (one a line) and returns all it printed, the SDK's lines included.</summary>
	public string Run(string commands, string scene = null, string bundleId = null)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"" + (scene == null ? "" : " " + scene))
		{
			WorkingDirectory = dataPath, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
		};
		start.Environment["EVOLVER_DATA"] = dataPath;
		start.Environment["EVOLVER_SEED"] = "7";
		if (bundleId != null) start.Environment["BFG_BUNDLE_ID"] = bundleId;
		using var process = Process.Start(start);
		var error = process.StandardError.ReadToEndAsync();
		process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
		process.StandardInput.Close();
		var output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(120000), "the game did not stop");
		return output + error.Result;
	}

	/// <summary>The commands that go from the start to the main menu (the splashes take about 7 s).</summary>
	public const string ToMenu = "wait 8";
	/// <summary>From the start to world 1's level picker.</summary>
	public const string ToLevels = ToMenu + ";press Play;wait 1;click 511 383;wait 1";

	public void Dispose()
	{
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
