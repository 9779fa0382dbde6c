// Stand-in for Unity's Application and RuntimePlatform (UnityEngine): data folder, platform, version, Quit.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public static class Application
	{
		public static string version = "1.0.0";

		// Nothing is drawn, so no frame rate is kept.
		public static int targetFrameRate
		{
			set { }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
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
