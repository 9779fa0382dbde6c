// Stand-in for the phone (Java) side's shared plumbing: a tiny clock that delivers delayed callbacks and a one-line printer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
	/// <summary>
	/// Runs actions after some simulated seconds (the engine's unscaled clock), and clears them when the
	/// engine is reset. Callbacks to the game still go through UnityPlayer.UnitySendMessage.
	/// </summary>
	public static class PhoneSide
	{
		private class Pending
		{
			public float Due;
			public Action Action;
		}

		private static readonly List<Pending> pending = new List<Pending>();
		private static bool hooked;

		private static event Action Reset;

		/// <summary>
		/// Registers what a phone class forgets when the engine is reset (Player.Reset).
		/// </summary>
		public static void OnReset(Action forget)
		{
			Hook();
			Reset += forget;
		}

		private static void Hook()
		{
			if (hooked)
			{
				return;
			}
			hooked = true;
			EngineLoop.Update += Tick;
			EngineLoop.Reset += OnEngineReset;
		}

		public static void After(float seconds, Action action)
		{
			Hook();
			pending.Add(new Pending { Due = Time.unscaledTime + seconds, Action = action });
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

		private static void Tick()
		{
			float now = Time.unscaledTime;
			for (int i = 0; i < pending.Count; i++)
			{
				if (pending[i].Due <= now)
				{
					Action action = pending[i].Action;
					pending.RemoveAt(i);
					i--;
					action();
				}
			}
		}

		private static void OnEngineReset()
		{
			pending.Clear();
			Reset?.Invoke();
		}
	}
}
