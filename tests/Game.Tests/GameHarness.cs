using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Core.Event;
using System.Text;
using UnityEngine;

// Starts the game as play/ does (scene Splash on the engine stand-in's player) on a data folder of
// its own, and types commands into it.
public static class GameHarness
{
	public static string DataDir;

	// A first launch on an empty data folder, run for the given seconds (by default until the
	// splash has left).
	public static string Launch(double seconds = 3)
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		return Restart(seconds);
	}

	// Starts the game again on the same data folder, as a later launch.
	public static string Restart(double seconds = 3)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Player.Reset();
		FreshStatics();
		Player.Start("Splash");
		return Do("wait " + seconds.ToString(CultureInfo.InvariantCulture));
	}

	// A later launch on a new data folder standing on level with the levels before it passed (or
	// maxPassed of them), coins in the wallet, the tutorials done or pending, and further saved
	// settings (key, value); returns what the launch printed.
	public static string StartAt(int level, int coins = 100, bool guidesDone = true, int maxPassed = -1, params (string Key, int Value)[] prefs)
	{
		Launch();
		PlayerPrefs.SetInt("usr_cur_level", level);
		PlayerPrefs.SetInt("usr_max_passed_level", maxPassed < 0 ? level - 1 : maxPassed);
		PlayerPrefs.SetInt("usr_coins", coins);
		PlayerPrefs.SetInt("is_all_guides_completed", guidesDone ? 1 : 0);
		foreach ((string key, int value) in prefs)
		{
			PlayerPrefs.SetInt(key, value);
		}
		PlayerPrefs.Save();
		return Restart();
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

	// The game's static state as a new process has it: each launch of play/ is a new process, the
	// tests share one. Values are put back as they were first seen, lists emptied, the event bus
	// made anew, and what the static constructors of CurrencyManager and UserStrategy read from
	// the saved settings is read again (.NET runs a static constructor once a process).
	static Dictionary<FieldInfo, object> firstValues;

	static void FreshStatics()
	{
		if (firstValues == null)
		{
			// UserStrategy's static constructor, run here, counts a launch that the end of this
			// method counts again.
			int launches = CPlayerPrefs.GetInt("us_launch_count", 0);
			firstValues = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(GameData).Assembly.GetTypes())
			{
				if (t.ContainsGenericParameters || !(t.Namespace == null || t.Namespace == "Core.Event" || t.Namespace == "IAP"))
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsLiteral)
					{
						firstValues[f] = f.GetValue(null);
					}
				}
			}
			CPlayerPrefs.SetInt("us_launch_count", launches);
		}
		foreach (KeyValuePair<FieldInfo, object> kv in firstValues)
		{
			if (kv.Value is IList list)
			{
				list.Clear();
			}
			else if (!kv.Key.IsInitOnly && (kv.Value == null || kv.Value is string || kv.Key.FieldType.IsValueType))
			{
				kv.Key.SetValue(null, kv.Value);
			}
		}
		Reg.EventBus = new EventDispatcher(null);
		typeof(CurrencyManager).GetProperty("CurrencyAmount").SetValue(null, CPlayerPrefs.GetInt("usr_coins", 100));
		UserStrategy.Launch();
		typeof(UserStrategy).GetField("spinnedCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, CPlayerPrefs.GetInt("us_lucky_spinned", 0));
	}

	public static string Show()
	{
		return Player.Show();
	}

	// The line of Show that lists the open dialogs.
	public static string Dialogs()
	{
		return Show().Split('\n').First(l => l.StartsWith("dialogs:"));
	}
}
