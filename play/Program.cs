using System;
using UnityEngine;

/// <summary>
/// Does the host's part: starts scene Splash in the engine and hands it the typed commands (stdin)
/// until quit or the end of input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// A fresh engine: PlayerPrefs read from GAME_DATA_DIR (or the home folder), as a launch does.
		Player.Reset();
		Player.Start("Splash");
		Player.RunLoop(Console.In);
	}
}
