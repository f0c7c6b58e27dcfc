using System;
using System.IO;

// Starts the game ("Boot", or the scene named on the command line, then optionally the platform the game
// sees, e.g. "BFG_Demo OSXEditor") and reads one command a line:
// frames N, wait S, screen, click X Y, press NAME, cell X Y, key K, tap X Y, swipe X Y DX DY,
// send OBJECT METHOD [ARG], quit. EVOLVER_DATA sets the data folder (Splash.jpg, Lang.txt, PlayerPrefs.txt).
public static class Program
{
	public static void Main(string[] args)
	{
		var host = new Host(Environment.GetEnvironmentVariable("EVOLVER_DATA") ?? Directory.GetCurrentDirectory());
		if (int.TryParse(Environment.GetEnvironmentVariable("EVOLVER_SEED"), out var seed)) UnityEngine.Random.seed = seed;
		if (args.Length > 1) UnityEngine.Application.platform = Enum.Parse<UnityEngine.RuntimePlatform>(args[1]);
		host.Start(args.Length > 0 ? args[0] : "Boot");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!host.Execute(line.Trim())) break;
		}
	}
}
