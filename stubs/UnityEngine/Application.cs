// Stand-in for Unity's Application and RuntimePlatform (UnityEngine): data folder, platform, version, Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public static class Application
	{
		public static string version = "1.0.0";

		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir))
				{
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordstory");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void Quit()
		{
			Player.QuitNow();
		}

	}
}
