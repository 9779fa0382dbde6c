// Stand-in for Unity's GameObject (UnityEngine): components, active state, Find, SendMessage/BroadcastMessage by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal RectTransform rectTransform;
		internal bool activeSelf_ = true;
		internal bool inScene;
		internal bool dontDestroy;
		internal bool wasActive;
		internal bool dying;
		public GameObject(string name) : this(name, false)
		{
			inScene = Engine.buildingDepth == 0;
			if (inScene)
			{
				Engine.roots.Add(this);
				NotifyActivation();
			}
		}

		internal GameObject(string name, bool raw)
		{
			this.name = name;
			rectTransform = new RectTransform();
			rectTransform.gameObject = this;
			components.Add(rectTransform);
		}

		public Transform transform
		{
			get { return rectTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelf_; }
		}

		public bool activeInHierarchy
		{
			get { return !destroyed && !dying && activeSelf_ && (rectTransform.parentT == null ? inScene : rectTransform.parentT.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (destroyed || activeSelf_ == value)
			{
				return;
			}
			activeSelf_ = value;
			NotifyActivation();
		}

		// Sends Awake/OnEnable/OnDisable through the subtree whose active-in-hierarchy state changed.
		internal void NotifyActivation()
		{
			bool now = activeInHierarchy;
			if (now == wasActive && !now)
			{
				return;
			}
			if (now != wasActive)
			{
				wasActive = now;
				foreach (Component c in components.ToArray())
				{
					if (!(c is MonoBehaviour mb))
					{
						continue;
					}
					if (!now)
					{
						mb.Deactivate();
					}
					else if (!mb.destroyed && c.gameObject == this)
					{
						mb.Activate();
						if (!activeInHierarchy)
						{
							return;
						}
					}
				}
			}
			foreach (Transform c in rectTransform.children.ToArray())
			{
				c.gameObject.NotifyActivation();
			}
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return rectTransform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
			{
				mb.Activate();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t && !c.destroyed)
				{
					list.Add(t);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var all = new List<Component>();
			Collect(type, includeInactive, all, true);
			return all.Count > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var all = new List<Component>();
			Collect(typeof(T), includeInactive, all, false);
			var res = new T[all.Count];
			for (int i = 0; i < res.Length; i++)
			{
				res[i] = (T)(object)all[i];
			}
			return res;
		}

		void Collect(Type type, bool includeInactive, List<Component> into, bool first)
		{
			if (!includeInactive && !activeInHierarchy && inSceneRoot())
			{
				return;
			}
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					into.Add(c);
					if (first)
					{
						return;
					}
				}
			}
			foreach (Transform ch in rectTransform.children)
			{
				ch.gameObject.Collect(type, includeInactive, into, first);
				if (first && into.Count > 0)
				{
					return;
				}
			}
		}

		// Templates (prefab assets) are searched as if active, like Unity does on prefab assets.
		bool inSceneRoot()
		{
			return rectTransform.root.gameObject.inScene;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			string path = name.TrimStart('/');
			foreach (GameObject root in Engine.roots.ToArray())
			{
				if (!root.activeInHierarchy)
				{
					continue;
				}
				if (path.Contains("/"))
				{
					int slash = path.IndexOf('/');
					if (root.name == path.Substring(0, slash))
					{
						Transform t = root.transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
					continue;
				}
				GameObject g = FindIn(root, path);
				if (g != null)
				{
					return g;
				}
			}
			return null;
		}

		static GameObject FindIn(GameObject g, string name)
		{
			if (!g.activeInHierarchy)
			{
				return null;
			}
			if (g.name == name)
			{
				return g;
			}
			foreach (Transform ch in g.rectTransform.children)
			{
				GameObject r = FindIn(ch.gameObject, name);
				if (r != null)
				{
					return r;
				}
			}
			return null;
		}

		// ---- messages ----
		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		bool Broadcast(string methodName, object parameter)
		{
			bool got = Deliver(methodName, parameter);
			foreach (Transform ch in rectTransform.children.ToArray())
			{
				if (ch.gameObject.activeInHierarchy)
				{
					got |= ch.gameObject.Broadcast(methodName, parameter);
				}
			}
			return got;
		}

		internal bool Deliver(string methodName, object value)
		{
			bool got = false;
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed)
				{
					continue;
				}
				MethodInfo m = Messages.Find(c.GetType(), methodName, -1);
				if (m != null)
				{
					got = true;
					object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
					Engine.Call(c, m, args);
				}
			}
			return got;
		}
	}
}
