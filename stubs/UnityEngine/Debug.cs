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

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Engine.Print("[warning] " + message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Engine.Print("[error] " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

	}
}
