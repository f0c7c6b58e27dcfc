using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game from the example, as a player does, in a new data folder.</summary>
public sealed class Play : IDisposable
{
	/// <summary>
	/// Each Play gets its own folder, so no saved game or language carries over between tests.
	/// </summary>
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
		// A fixed seed keeps random placements, such as the fish positions, the same on every run.
		start.Environment["EVOLVER_SEED"] = "7";
		if (bundleId != null) start.Environment["BFG_BUNDLE_ID"] = bundleId;
		using var process = Process.Start(start);
		// Reading stderr in the background keeps a full error pipe from blocking the game while
		// stdout is read to its end.
		var error = process.StandardError.ReadToEndAsync();
		// The appended quit stops the game once the commands run out.
		process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
		process.StandardInput.Close();
		var output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(120000), "the game did not stop");
		// Error output comes last, after everything printed on stdout.
		return output + error.Result;
	}

	/// <summary>The first values of the tutorial's, intro's and achievements' static state in this process.</summary>
	static Dictionary<FieldInfo, object> firstValues;

	/// <summary>Hosts the game in the test process, on this data folder. The game's static state (the saved game, tutorial, intro
	/// and achievements) lives once per process: it starts again from its first values and this folder's saved game, so no run sees another's.</summary>
	public Host InProcess()
	{
		var host = new Host(dataPath);
		// The first values are captured once, before any in-process run changes them. Constants
		// are skipped because they cannot be set.
		firstValues ??= new[] { typeof(tutorial), typeof(intro), typeof(Achievements) }
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
		foreach (var (field, value) in firstValues) field.SetValue(null, value);
		// Clearing the instance makes load read this folder's PlayerPrefs afresh.
		typeof(PlayerData).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(PlayerData).GetMethod("load", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		return host;
	}

	/// <summary>Runs these commands (";" between them) in a game hosted in the test process.</summary>
	public static void Run(Host host, string commands)
	{
		// Commands are split on ";" only, with no trimming.
		foreach (var command in commands.Split(';')) host.Execute(command);
	}

	/// <summary>The commands that go from the start to the main menu (the splashes take about 7 s).</summary>
	public const string ToMenu = "wait 8";
	/// <summary>From the start to world 1's level picker.</summary>
	public const string ToLevels = ToMenu + ";press Play;wait 1;click 511 383;wait 1";

	public void Dispose()
	{
		// A folder still in use is left behind rather than failing the test.
		try { Directory.Delete(dataPath, true); } catch (IOException) { }
	}
}
