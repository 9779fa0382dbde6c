// Stand-in for the part of Unity that reads prefabs and scenes (UnityEngine): builds object trees from JSON descriptions.
//
// Description format (one object tree):
//   { "name": "X", "active": true (optional),
//     "components": [ { "type": "ClassName" | "UnityEngine.UI.Button" | "Button",
//                       "fields": { "f": 1, "s": "text", "v": [x,y(,z)], "c": "#rrggbb", "e": "EnumName",
//                                   "r": {"ref": "Panel/Close"},      // path of names from the tree root ("" = root); in a scene "/Root/child" from the scene roots
//                                   "list": [{"ref":"A"},{"ref":"B"}], // arrays / lists
//                                   "sprites": 3,                       // array of an Object type: that many auto-made elements
//                                   "p": {"prefab": "Prefabs/X"},       // prefab asset from Resources
//                                   "t": { "name": ..., "components": [...] } } },  // inline description = a prefab asset (template)
//                     { "type": "Button", "onClick": [ {"ref": "", "type": "SettingsDialog", "method": "OnCloseClicked", "arg": ...} ] } ],
//     "children": [ ...same shape... ] }
// A ref gives the GameObject or the component of the field's type on it. Serialized reference fields of game
// components (public or [SerializeField], not [HideInInspector]/[NonSerialized]) of a UnityEngine.Object type left
// unset get a new child named after the field holding that component (GameObject: plain child; Sprite/Texture: a
// blank placeholder; Transform: the child's transform). Unset arrays stay empty, lists empty, strings "".
// Scene file: {"roots": [ description, ... ]}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// Builds object trees from JSON descriptions in three passes. Make creates the objects and
	/// components depth first and queues each component with its JSON entry and tree root. Wire
	/// then sets fields and adds event calls, so a ref can reach any object built in the same call.
	/// AutoFill last gives unset serialized fields their defaults. A scene build adds its roots to
	/// Engine.roots and notifies activation only after all wiring, while a template stays out of
	/// the scene. Type names are cached, misses included.
	/// </summary>
	internal static class Builder
	{
		sealed class Pending
		{
			internal Component component;
			internal JsonElement entry;
			internal GameObject root;
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out Type t))
			{
				return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = Array.FindAll(e.Types, x => x != null);
				}
				foreach (Type x in types)
				{
					if ((x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x))
					{
						if (t == null || x.FullName == name || (x.Namespace ?? "").StartsWith("UnityEngine") == false)
						{
							t = x;
						}
					}
				}
			}
			typeCache[name] = t;
			return t;
		}

		// A prefab asset: an inactive template outside any scene.
		internal static GameObject BuildTemplate(JsonElement desc)
		{
			return Build(new[] { desc }, false)[0];
		}

		// Scene roots: built, then put in the scene and activated in order.
		internal static List<GameObject> BuildScene(JsonElement roots)
		{
			var list = new List<JsonElement>();
			foreach (JsonElement r in roots.EnumerateArray())
			{
				list.Add(r);
			}
			return Build(list.ToArray(), true);
		}

		static List<GameObject> Build(JsonElement[] descs, bool scene)
		{
			var pending = new List<Pending>();
			var built = new List<GameObject>();
			Engine.buildingDepth++;
			try
			{
				foreach (JsonElement d in descs)
				{
					GameObject g = Make(d, null, pending, null);
					built.Add(g);
				}
				foreach (Pending p in pending)
				{
					Wire(p, built, scene);
				}
				foreach (Pending p in pending)
				{
					AutoFill(p.component, 0);
				}
			}
			finally
			{
				Engine.buildingDepth--;
			}
			if (scene)
			{
				foreach (GameObject g in built)
				{
					g.inScene = true;
					Engine.roots.Add(g);
				}
				foreach (GameObject g in built)
				{
					g.NotifyActivation();
				}
			}
			return built;
		}

		static GameObject Make(JsonElement d, GameObject parent, List<Pending> pending, GameObject root)
		{
			GameObject g = new GameObject(d.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
			root = root ?? g;
			if (d.TryGetProperty("active", out JsonElement act))
			{
				g.activeSelf_ = act.GetBoolean();
			}
			if (parent != null)
			{
				g.rectTransform.parentT = parent.rectTransform;
				parent.rectTransform.children.Add(g.rectTransform);
			}
			if (d.TryGetProperty("components", out JsonElement comps))
			{
				foreach (JsonElement c in comps.EnumerateArray())
				{
					string tn = c.GetProperty("type").GetString();
					Type t = FindType(tn);
					if (t == null)
					{
						Debug.LogWarning("unknown component type " + tn + " on " + g.name);
						continue;
					}
					// A second entry of a type already on the object sets that same component
					// again rather than adding another, unlike a Unity prefab, which can hold
					// several components of one type.
					Component comp = typeof(Transform).IsAssignableFrom(t) ? g.rectTransform : g.GetComponent(t) ?? g.AddComponent(t);
					pending.Add(new Pending { component = comp, entry = c, root = root });
				}
			}
			if (d.TryGetProperty("children", out JsonElement kids))
			{
				foreach (JsonElement k in kids.EnumerateArray())
				{
					Make(k, g, pending, root);
				}
			}
			return g;
		}

		static GameObject Lookup(string path, GameObject root, List<GameObject> sceneRoots)
		{
			if (path.StartsWith("/"))
			{
				string p = path.Substring(1);
				int slash = p.IndexOf('/');
				string first = slash < 0 ? p : p.Substring(0, slash);
				GameObject r = sceneRoots.Find(x => x.name == first) ?? Engine.roots.Find(x => x.name == first);
				return r == null || slash < 0 ? r : r.transform.Find(p.Substring(slash + 1))?.gameObject;
			}
			return path == "" ? root : root.transform.Find(path)?.gameObject;
		}

		static object AsType(GameObject g, Type t, string what)
		{
			if (g == null)
			{
				Debug.LogWarning("description ref not found: " + what);
				return null;
			}
			if (t == typeof(GameObject) || t == typeof(Object))
			{
				return g;
			}
			Component c = g.GetComponent(t);
			if (c == null && !t.IsAbstract && !t.IsInterface && typeof(Component).IsAssignableFrom(t))
			{
				c = g.AddComponent(t);
			}
			return c;
		}

		static void Wire(Pending p, List<GameObject> sceneRoots, bool scene)
		{
			JsonMap.ObjectResolver resolver = (e, t, field) =>
			{
				if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("ref", out JsonElement r))
				{
					return AsType(Lookup(r.GetString(), p.root, sceneRoots), t, r.GetString());
				}
				if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("prefab", out JsonElement pf))
				{
					return Resources.Load(pf.GetString(), t);
				}
				if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("name", out JsonElement _))
				{
					return AsType(BuildTemplate(e), t, field);
				}
				if (e.ValueKind == JsonValueKind.Number)
				{
					return AutoMake(p.component.gameObject, field, t, 0);
				}
				return null;
			};
			foreach (JsonProperty prop in p.entry.EnumerateObject())
			{
				if (prop.Name == "type")
				{
					continue;
				}
				if (prop.Name == "fields")
				{
					JsonMap.Fill(p.component, prop.Value, resolver);
					continue;
				}
				object ev = GetMember(p.component, prop.Name);
				if (ev is UnityEventBase evb && prop.Value.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement call in prop.Value.EnumerateArray())
					{
						AddCall(evb, call, p.root, sceneRoots);
					}
				}
				else
				{
					Debug.LogWarning("unknown description key " + prop.Name + " on " + p.component.GetType().Name);
				}
			}
		}

		static object GetMember(object o, string name)
		{
			FieldInfo f = JsonMap.FindField(o.GetType(), name);
			if (f != null)
			{
				return f.GetValue(o);
			}
			PropertyInfo pi = o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return pi?.GetValue(o);
		}

		static void AddCall(UnityEventBase ev, JsonElement call, GameObject root, List<GameObject> sceneRoots)
		{
			string path = call.TryGetProperty("ref", out JsonElement r) ? r.GetString() : "";
			GameObject g = Lookup(path, root, sceneRoots);
			Type t = call.TryGetProperty("type", out JsonElement tn) ? FindType(tn.GetString()) : null;
			string method = call.GetProperty("method").GetString();
			Object target = t == null ? (Object)g : g?.GetComponent(t);
			if (target == null)
			{
				Debug.LogWarning("onClick target not found: " + path + " " + method);
				return;
			}
			MethodInfo m = null;
			foreach (MethodInfo x in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (x.Name == method && x.GetParameters().Length <= 1)
				{
					m = x;
				}
			}
			if (m == null)
			{
				Debug.LogWarning("no public method " + method + " on " + target.GetType().Name);
				return;
			}
			object arg = null;
			if (m.GetParameters().Length == 1)
			{
				arg = call.TryGetProperty("arg", out JsonElement a) ? JsonMap.Read(a, m.GetParameters()[0].ParameterType, null, "arg", null) : null;
			}
			ev.AddPersistent(new PersistentCall(target, m, arg).Invoke);
		}

		static bool IsPlaceholder(Type t)
		{
			return typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t);
		}

		static object AutoMake(GameObject owner, string field, Type t, int depth)
		{
			if (IsPlaceholder(t))
			{
				return Resources.Placeholder(t, field);
			}
			if (t.IsAbstract && t != typeof(Object) || t.IsInterface || !(typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t == typeof(Object)))
			{
				return null;
			}
			GameObject g = new GameObject(field, true);
			g.rectTransform.parentT = owner.rectTransform;
			owner.rectTransform.children.Add(g.rectTransform);
			if (t == typeof(GameObject) || t == typeof(Object))
			{
				return g;
			}
			if (typeof(Transform).IsAssignableFrom(t))
			{
				return g.rectTransform;
			}
			Component c = g.AddComponent(t);
			AutoFill(c, depth + 1);
			return c;
		}

		// Unset serialized reference fields get a new child named after the field.
		static void AutoFill(Component c, int depth)
		{
			bool game = !Cloner.IsEngineType(c.GetType());
			foreach (FieldInfo f in Cloner.Fields(c.GetType(), null))
			{
				if (!Cloner.IsSerialized(f) || f.IsDefined(typeof(HideInInspector)))
				{
					continue;
				}
				Type t = f.FieldType;
				object v = f.GetValue(c);
				if (v == null && t == typeof(string))
				{
					f.SetValue(c, "");
				}
				else if (v == null && t.IsArray)
				{
					f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (v == null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				{
					f.SetValue(c, Activator.CreateInstance(t));
				}
				else if ((v == null || (v is Object o && o.destroyed)) && typeof(Object).IsAssignableFrom(t) && (game || typeof(Transform).IsAssignableFrom(t)) && depth < 3 && !t.IsAssignableFrom(c.GetType()))
				{
					// Unity leaves an unset object reference null; here a child named after the
					// field is made for it, and for a destroyed one too, nesting at most three
					// levels deep (depths 0, 1 and 2).
					f.SetValue(c, AutoMake(c.gameObject, f.Name, t, depth));
				}
				else if (v == null && game && !t.IsAbstract && t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
				{
					f.SetValue(c, Activator.CreateInstance(t));
				}
			}
		}
	}
}
