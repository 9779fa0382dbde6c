// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): messages by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
			internal set { go = value; }
		}

		public Transform transform
		{
			get { return ReferenceEquals(go, null) ? null : go.transform; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			go.BroadcastMessage(methodName, null, options);
		}
	}

	// Nothing turns a behaviour off, so each one is enabled.
	public class Behaviour : Component
	{
		public bool isActiveAndEnabled
		{
			get { return !ReferenceEquals(go, null) && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		// Awake once, then OnEnable, when the object becomes active in the hierarchy.
		internal void Activate()
		{
			if (!awoken)
			{
				awoken = true;
				Engine.behaviours.Add(this);
				Engine.Message(this, "Awake");
				if (destroyed || !go.activeInHierarchy)
				{
					return;
				}
			}
			Engine.Message(this, "OnEnable");
		}

		internal void Deactivate()
		{
			if (awoken && !destroyed)
			{
				Engine.Message(this, "OnDisable");
			}
			StopAllCoroutines();
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (ReferenceEquals(go, null) || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
			{
				routine.done = true;
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.coroutines)
			{
				if (c.owner == this)
				{
					c.done = true;
				}
			}
		}

		// ---- Invoke ----
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
		}
	}

	// Finds message methods by name, private and inherited ones included.
	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		// argCount -1: any method with 0 or 1 parameter.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			string key = type.FullName + "|" + name + "|" + argCount;
			if (cache.TryGetValue(key, out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && !m.IsGenericMethodDefinition && (argCount < 0 ? n <= 1 : n == argCount))
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			cache[key] = found;
			return found;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}

	// A running coroutine: a stack of enumerators (nested IEnumerators) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal bool done;
		internal object wait;
		internal float waitUntil;
		internal bool endOfFrame;
		internal int startFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Add(routine);
			startFrame = Time.frameCount;
		}

		// True when the current wait is over.
		internal bool Ready()
		{
			if (wait == null)
			{
				return true;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= waitUntil;
			}
			if (wait is Coroutine c)
			{
				return c.done;
			}
			if (wait is AsyncOperation op)
			{
				return op.isDone;
			}
			return true;
		}

		// Runs until the next yield; returns when waiting or finished.
		internal void Step()
		{
			while (!done)
			{
				if (owner.destroyed || !owner.go.activeInHierarchy)
				{
					done = true;
					return;
				}
				IEnumerator top = stack[stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.Report(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.RemoveAt(stack.Count - 1);
					if (stack.Count == 0)
					{
						done = true;
						return;
					}
					continue;
				}
				object y = top.Current;
				wait = null;
				endOfFrame = false;
				if (y is IEnumerator nested)
				{
					stack.Add(nested);
					continue;
				}
				if (y is WaitForSeconds w)
				{
					waitUntil = Time.time + w.seconds;
				}
				else if (y is WaitForEndOfFrame)
				{
					endOfFrame = true;
				}
				wait = y;
				startFrame = Time.frameCount;
				return;
			}
		}
	}
}
