// Stand-in for TinyFrameworks' Timer (TinyFrameworks.Timer): one-shot callbacks after a delay on the engine clock, dropped once their owner is destroyed; also reachable as a global `Timer`.
global using Timer = TinyFrameworks.Timer.Timer;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameworks.Timer
{
	public class Timer
	{
		static readonly List<Timer> timers = new List<Timer>();
		static bool hooked;
		float due;
		bool realtime;
		Action action;
		MonoBehaviour owner;

		/// <summary>Calls action after seconds of game time (Time.time, stops while timeScale is 0).</summary>
		public static void Schedule(float seconds, Action action, MonoBehaviour owner)
		{
			Add(seconds, action, owner, false);
		}

		/// <summary>Calls action after seconds of real time (Time.unscaledTime); a null owner never drops it.</summary>
		public static void ScheduleRealtime(float seconds, Action action, MonoBehaviour owner)
		{
			Add(seconds, action, owner, true);
		}

		static void Add(float seconds, Action action, MonoBehaviour owner, bool realtime)
		{
			if (!hooked)
			{
				hooked = true;
				EngineLoop.Update += Update;
				EngineLoop.Reset += timers.Clear;
			}
			timers.Add(new Timer { due = (realtime ? Time.unscaledTime : Time.time) + seconds, realtime = realtime, action = action, owner = owner });
		}

		static void Update()
		{
			foreach (Timer t in timers.ToArray())
			{
				if (!ReferenceEquals(t.owner, null) && t.owner == null)
				{
					timers.Remove(t);
				}
				else if ((t.realtime ? Time.unscaledTime : Time.time) >= t.due - 1e-4f)
				{
					timers.Remove(t);
					t.action?.Invoke();
				}
			}
		}
	}
}
