// Stand-in for Unity's player loop (UnityEngine): the frame, message calls, coroutines, Invoke, end-of-frame destruction; the hook the tween and timer stand-ins advance on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// Raised once per frame after MonoBehaviour Updates and coroutines, Time already advanced.
		public static event Action Update;

		// Raised by Player.Reset(): stand-ins clear their static state.
		public static event Action Reset;

		internal static void RaiseUpdate()
		{
			if (Update != null)
			{
				foreach (Action a in Update.GetInvocationList())
				{
					Engine.Guard(a);
				}
			}
		}

		internal static void RaiseReset()
		{
			Reset?.Invoke();
		}
	}

	internal static class Engine
	{
		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Action> nextFrame = new List<Action>();
		internal static int buildingDepth;
		internal static System.IO.TextWriter output;

		internal static void Print(string line)
		{
			Console.Out.WriteLine(line);
			output?.WriteLine(line);
		}

		/// <summary>
		/// This stub prints the exception with a single stack line, where Unity's console logs the
		/// full stack trace.
		/// </summary>
		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Print("[exception] " + e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
		}

		// The first stack line in game code (else the first line).
		static string FirstFrame(Exception e)
		{
			string[] lines = (e.StackTrace ?? "").Split('\n');
			foreach (string l in lines)
			{
				string t = l.Trim();
				if (!t.StartsWith("at System.") && !t.StartsWith("at UnityEngine.") && !t.StartsWith("at DG.") && !t.StartsWith("at TinyFrameworks.") && t.Length > 0)
				{
					return t;
				}
			}
			return lines[0].Trim();
		}

		internal static void Guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				m.Invoke(target, args);
			}
			catch (Exception e)
			{
				Report(e);
			}
		}

		// Calls the message method of that name (no parameters) if the type has one.
		internal static void Message(Object target, string name)
		{
			MethodInfo m = Messages.Find(target.GetType(), name, 0);
			if (m != null)
			{
				Call(target, m, null);
			}
		}

		internal static void MessageAll(string name, object arg)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.isActiveAndEnabled)
				{
					MethodInfo m = Messages.Find(b.GetType(), name, arg == null ? 0 : 1);
					if (m != null)
					{
						Call(b, m, arg == null ? null : new[] { arg });
					}
				}
			}
		}

		internal static void Frame()
		{
			Time.Advance();
			SceneManagement.SceneManager.Tick();
			foreach (Action a in nextFrame.ToArray())
			{
				nextFrame.Remove(a);
				Guard(a);
			}
			MonoBehaviour[] all = behaviours.ToArray();
			foreach (MonoBehaviour b in all)
			{
				if (!b.started && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					Message(b, "Start");
				}
			}
			foreach (MonoBehaviour b in all)
			{
				if (b.started && !b.destroyed && b.isActiveAndEnabled)
				{
					Message(b, "Update");
				}
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour b in all)
			{
				if (b.started && !b.destroyed && b.isActiveAndEnabled)
				{
					Message(b, "LateUpdate");
				}
			}
			EngineLoop.RaiseUpdate();
			RunCoroutines(true);
			RunDestroys();
			Input.EndFrame();
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || Time.time < i.at)
				{
					continue;
				}
				invokes.Remove(i);
				if (i.owner.destroyed)
				{
					continue;
				}
				MethodInfo m = Messages.Find(i.owner.GetType(), i.method, 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				}
				else
				{
					Call(i.owner, m, null);
				}
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.endOfFrame != endOfFrame)
				{
					continue;
				}
				if (!endOfFrame && c.startFrame >= Time.frameCount)
				{
					continue;
				}
				if (c.Ready())
				{
					c.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunDestroys()
		{
			foreach (var pair in destroyQueue.ToArray())
			{
				if (pair.Value <= Time.time)
				{
					destroyQueue.Remove(pair);
					DestroyNow(pair.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			if (obj is GameObject g)
			{
				DestroyTree(g);
				if (g.rectTransform.parentT != null)
				{
					g.rectTransform.parentT.children.Remove(g.rectTransform);
				}
				roots.Remove(g);
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (c.gameObject.activeInHierarchy)
					{
						mb.Deactivate();
					}
					if (mb.awoken)
					{
						Message(mb, "OnDestroy");
					}
					Forget(mb);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject g)
		{
			if (g.destroyed || g.dying)
			{
				return;
			}
			g.dying = true;
			g.NotifyActivation();
			DestroyParts(g);
		}

		// OnDestroy children first, then the object; marked destroyed afterwards (valid inside OnDestroy).
		static void DestroyParts(GameObject g)
		{
			g.dying = true;
			foreach (Transform ch in g.rectTransform.children.ToArray())
			{
				DestroyParts(ch.gameObject);
			}
			foreach (Component c in g.components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken)
					{
						Message(mb, "OnDestroy");
					}
					Forget(mb);
				}
			}
			foreach (Component c in g.components)
			{
				c.destroyed = true;
			}
			g.destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			behaviours.Remove(mb);
			invokes.RemoveAll(i => i.owner == mb);
			mb.StopAllCoroutines();
		}

		internal static void Clear()
		{
			foreach (GameObject g in roots.ToArray())
			{
				DestroyNow(g);
			}
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			nextFrame.Clear();
			buildingDepth = 0;
		}
	}
}
