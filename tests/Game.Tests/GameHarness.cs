using System;
using System.IO;
using System.Text;
using UnityEngine;

// Starts the game as play/ does (scene Splash on the engine stand-in's player) on a data folder of
// its own, and types commands into it.
public static class GameHarness
{
	public static string DataDir;

	// A first launch on an empty data folder, run until the splash has left.
	public static string Launch()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		return Restart();
	}

	// Starts the game again on the same data folder, as a later launch.
	public static string Restart()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Player.Reset();
		Player.Start("Splash");
		return Do("wait 3");
	}

	// Runs the commands in order; returns all they printed.
	public static string Do(params string[] commands)
	{
		var sb = new StringBuilder();
		foreach (string c in commands)
		{
			sb.Append(Player.Run(c)).Append('\n');
		}
		return sb.ToString();
	}

	public static string Show()
	{
		return Player.Show();
	}
}
