// Stand-in for Unity's Screen and Handheld (UnityEngine): a fixed 1080 x 1920 portrait phone screen; vibration printed as one line.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			Engine.Print("[vibrate]");
		}
	}
}
