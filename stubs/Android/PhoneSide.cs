// Stand-in for the phone (Java) side's shared plumbing: delayed callbacks on the engine clock and a one-line printer.
using System;
using UnityEngine;

namespace Android
{
	/// <summary>
	/// Runs actions after some simulated seconds (the engine's unscaled clock, by the Timer stand-in, so
	/// they are dropped when the engine is reset). Callbacks to the game still go through
	/// UnityPlayer.UnitySendMessage.
	/// </summary>
	public static class PhoneSide
	{
		/// <summary>
		/// Registers what a phone class forgets when the engine is reset (Player.Reset).
		/// </summary>
		public static void OnReset(Action forget)
		{
			EngineLoop.Reset += forget;
		}

		public static void After(float seconds, Action action)
		{
			Timer.ScheduleRealtime(seconds, action, null);
		}

		public static void Send(string objectName, string method, string message)
		{
			UnityPlayer.UnitySendMessage(objectName, method, message);
		}

		public static void Print(string line)
		{
			// The engine's printer: the console, and what Player.Run returns.
			Engine.Print("[phone] " + line);
		}
	}
}
