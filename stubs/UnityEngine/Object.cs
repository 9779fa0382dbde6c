// Stand-in for Unity's Object (UnityEngine): identity, name, Instantiate as a deep copy of the object tree, Destroy at end of frame, null once destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal int instanceId = nextId++;
		internal bool destroyed;
		string objName = "";

		public string name
		{
			get { return this is Component c && !ReferenceEquals(c.go, null) ? c.go.name : objName; }
			set
			{
				if (this is Component c && !ReferenceEquals(c.go, null))
				{
					c.go.name = value;
				}
				else
				{
					objName = value;
				}
			}
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			if (ReferenceEquals(a, null))
			{
				return !Alive(b);
			}
			if (ReferenceEquals(b, null))
			{
				return !Alive(a);
			}
			return false;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		// ---- Instantiate ----
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Clone(original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Clone(original, parent, worldPositionStays);
		}

		// ---- Destroy ----
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj))
			{
				return;
			}
			Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? -1f : Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null)
			{
				g.transform.root.gameObject.dontDestroy = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject root in Engine.roots.ToArray())
			{
				if (root.activeInHierarchy)
				{
					Component c = root.GetComponentInChildren(type);
					if (c != null)
					{
						return c;
					}
				}
			}
			return null;
		}
	}

	// Deep copy of an object tree; references inside the tree point at the copies.
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				CopyFields(so, copy, new Dictionary<object, object>(), typeof(ScriptableObject));
				copy.name = so.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.buildingDepth++;
			GameObject dst;
			try
			{
				dst = CloneTree(src, null, map);
				foreach (var pair in new List<KeyValuePair<object, object>>(map))
				{
					if (pair.Key is Component sc && !(pair.Key is Transform))
					{
						CopyFields(sc, pair.Value, map, typeof(Component));
					}
				}
				dst.name = src.name + "(Clone)";
				dst.inScene = true;
			}
			finally
			{
				Engine.buildingDepth--;
			}
			if (parent != null)
			{
				dst.transform.SetParentNoNotify(parent, worldStays);
			}
			else
			{
				Engine.roots.Add(dst);
			}
			dst.NotifyActivation();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name, true);
			g.activeSelf_ = src.activeSelf_;
			map[src] = g;
			RectTransform st = src.rectTransform, dt = g.rectTransform;
			dt.CopyFrom(st);
			map[st] = dt;
			if (parent != null)
			{
				dt.parentT = parent;
				parent.children.Add(dt);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children)
			{
				CloneTree(ch.gameObject, dt, map);
			}
			return g;
		}

		internal static bool IsEngineType(Type t)
		{
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(NonSerializedAttribute)))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		internal static IEnumerable<FieldInfo> Fields(Type t, Type stop)
		{
			for (Type k = t; k != null && k != stop && k != typeof(object); k = k.BaseType)
			{
				if (k == typeof(MonoBehaviour) || k == typeof(Behaviour) || k == typeof(Component) || k == typeof(Object) || k == typeof(ScriptableObject))
				{
					yield break;
				}
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					yield return f;
				}
			}
		}

		internal static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stop)
		{
			bool all = IsEngineType(src.GetType());
			foreach (FieldInfo f in Fields(src.GetType(), stop))
			{
				if (f.IsStatic || (!all && !IsSerialized(f)) || f.IsLiteral)
				{
					continue;
				}
				f.SetValue(dst, CopyValue(f.GetValue(src), map));
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
			{
				return v;
			}
			if (v is Object uo)
			{
				return map.TryGetValue(uo, out object m) ? m : uo;
			}
			if (v is Delegate d)
			{
				return CopyDelegate(d, map);
			}
			Type t = v.GetType();
			if (t.IsValueType)
			{
				return v;
			}
			if (v is Array arr)
			{
				Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					na.SetValue(CopyValue(arr.GetValue(i), map), i);
				}
				return na;
			}
			if (v is IList list && t.IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list)
				{
					object c = CopyValue(e, map);
					if (!(e is Delegate) || c != null)
					{
						nl.Add(c);
					}
				}
				return nl;
			}
			if (t.IsSerializable || IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute)))
			{
				if (map.TryGetValue(v, out object done))
				{
					return done;
				}
				object n;
				try
				{
					n = Activator.CreateInstance(t, true);
				}
				catch (MissingMethodException)
				{
					return v;
				}
				map[v] = n;
				CopyFields(v, n, map, null);
				return n;
			}
			return v;
		}

		static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				if (one.Target is PersistentCall pc)
				{
					PersistentCall np = new PersistentCall(map.TryGetValue(pc.target, out object t) ? (Object)t : pc.target, pc.method, pc.arg);
					result = Delegate.Combine(result, Delegate.CreateDelegate(one.GetType(), np, one.Method));
				}
			}
			return result;
		}
	}

	// An inspector-wired call (prefab "onClick" entries); survives Instantiate with its target remapped.
	internal class PersistentCall
	{
		internal Object target;
		internal MethodInfo method;
		internal object arg;

		internal PersistentCall(Object target, MethodInfo method, object arg)
		{
			this.target = target;
			this.method = method;
			this.arg = arg;
		}

		public void Invoke()
		{
			if (target)
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { arg });
			}
		}
	}
}
