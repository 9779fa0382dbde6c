// Stand-in for Unity's UnityAction and UnityEvent (UnityEngine.Events): runtime listeners plus inspector-wired (persistent) calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Inspector-wired calls (delegates on a PersistentCall): kept by Instantiate with their target
		// remapped, not touched by RemoveAllListeners, invoked before the runtime listeners.
		private List<UnityAction> persistent = new List<UnityAction>();

		// Runtime listeners (UnityAction or UnityAction<T0>).
		private protected List<Delegate> calls = new List<Delegate>();

		// For the description builder: a call as Unity's inspector would wire it.
		internal void AddPersistent(UnityAction call)
		{
			persistent.Add(call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		// The persistent calls, then a copy of the runtime listeners to call.
		private protected Delegate[] StartInvoke()
		{
			foreach (UnityAction call in persistent.ToArray())
			{
				call();
			}
			return calls.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in StartInvoke())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			calls.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in StartInvoke())
			{
				call(arg0);
			}
		}
	}
}
