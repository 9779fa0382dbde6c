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

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Engine.Report(exception);
		}

		public static void Assert(bool condition, object message = null)
		{
			if (!condition)
			{
				LogError("Assertion failed " + message);
			}
		}
	}
}
