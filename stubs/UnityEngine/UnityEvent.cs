// Stand-in for Unity's UnityAction and UnityEvent (UnityEngine.Events): runtime listeners plus inspector-wired (persistent) calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Inspector-wired calls (delegates on a PersistentCall): kept by Instantiate with their target
		// remapped, not touched by RemoveAllListeners, invoked before the runtime listeners.
		private List<UnityAction> persistent = new List<UnityAction>();

		// For the description builder: a call as Unity's inspector would wire it.
		internal void AddPersistent(UnityAction call)
		{
			persistent.Add(call);
		}

		public int GetPersistentEventCount()
		{
			return persistent.Count;
		}

		protected void InvokePersistent()
		{
			foreach (UnityAction call in persistent.ToArray())
			{
				call();
			}
		}

		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			calls.Clear();
		}

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in calls.ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			calls.Remove(call);
		}

		public override void RemoveAllListeners()
		{
			calls.Clear();
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistent();
			foreach (UnityAction<T0> call in calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}
