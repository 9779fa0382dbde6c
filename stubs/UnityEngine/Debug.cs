// Stand-in for Unity's Debug (UnityEngine): log lines on the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Print("[log] " + message);
		}

		public static void LogWarning(object message)
		{
			Engine.Print("[warning] " + message);
		}

		public static void LogError(object message)
		{
			Engine.Print("[error] " + message);
		}

	}
}
