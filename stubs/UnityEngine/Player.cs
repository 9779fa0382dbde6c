// Stand-in for the Unity player itself (UnityEngine): runs frames and takes the typed commands (wait, show, tap, type, click, drag, back, pause, resume, quit) from stdin or tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		public static string ScenesDir = Path.Combine(AppContext.BaseDirectory, "Scenes");

		public static bool IsQuit { get; private set; }

		// A fresh engine: everything destroyed, time and scenes cleared, PlayerPrefs reloaded from disk.
		public static void Reset()
		{
			Engine.Clear();
			Time.Clear();
			SceneManager.Clear();
			Resources.Clear();
			Input.EndFrame();
			IsQuit = false;
			PlayerPrefs.Reload();
			EngineLoop.RaiseReset();
		}

		// Loads the scene and runs one frame.
		public static void Start(string sceneName)
		{
			SceneManager.LoadSceneAsync(sceneName);
			Frame();
		}

		public static void Frame()
		{
			if (!IsQuit)
			{
				Engine.Frame();
			}
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !IsQuit; i++)
			{
				Engine.Frame();
			}
		}

		internal static void QuitNow()
		{
			if (IsQuit)
			{
				return;
			}
			Engine.MessageAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
			IsQuit = true;
		}

		// Reads commands line by line until quit; the end of input closes the app as quit does.
		public static void RunLoop(TextReader input)
		{
			string line;
			while (!IsQuit && (line = input.ReadLine()) != null)
			{
				if (line.Trim().Length > 0)
				{
					Run(line);
				}
			}
			QuitNow();
		}

		// Runs one command, then one frame; returns what was printed meanwhile.
		public static string Run(string command)
		{
			var sw = new StringWriter();
			System.IO.TextWriter old = Engine.output;
			Engine.output = sw;
			try
			{
				bool framesRun = Do(command.Trim());
				if (!framesRun)
				{
					Frame();
				}
			}
			catch (Exception e)
			{
				Engine.Report(e);
			}
			finally
			{
				Engine.output = old;
			}
			return sw.ToString();
		}

		static void Say(string line)
		{
			Engine.Print(line);
		}

		static string Arg(string[] parts, int i)
		{
			return i < parts.Length ? parts[i] : "";
		}

		static float Num(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// Returns true when the command ran frames itself.
		static bool Do(string command)
		{
			string[] parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string verb = Arg(parts, 0).ToLowerInvariant();
			string rest = command.Length > verb.Length ? command.Substring(verb.Length).Trim() : "";
			switch (verb)
			{
				case "wait":
				{
					if (!float.TryParse(Arg(parts, 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
					{
						Say("usage: wait SECONDS");
						return false;
					}
					// Frames stand in for time at 60 per second. For example, wait 0.5 runs 30
					// frames, and wait 0 still runs one.
					Frames(Math.Max(1, (int)Math.Round(s * 60f)));
					return true;
				}
				case "show":
					Say(Show());
					return false;
				case "tap":
					Tap(rest);
					return false;
				case "type":
					TypeText(parts);
					return false;
				case "click":
					Click(parts);
					return false;
				case "drag":
					Drag(parts);
					return false;
				case "back":
					Input.keysDown.Add(KeyCode.Escape);
					return false;
				case "pause":
					Engine.MessageAll("OnApplicationPause", true);
					return false;
				case "resume":
					Engine.MessageAll("OnApplicationPause", false);
					return false;
				case "quit":
					QuitNow();
					return true;
				default:
					Say("unknown command: " + command + " (wait S, show, tap NAME, type NAME TEXT, click NAME X Y, drag NAME DX DY, back, pause, resume, quit)");
					return false;
			}
		}

		// ---- screen ----
		static bool IsDialog(GameObject g)
		{
			foreach (Component c in g.components)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == "DialogBase")
					{
						return true;
					}
				}
			}
			return false;
		}

		// Active dialog roots, top (last created / last sibling) first.
		static List<GameObject> Dialogs()
		{
			var list = new List<GameObject>();
			foreach (GameObject g in Engine.roots)
			{
				if (g.activeInHierarchy && IsDialog(g))
				{
					list.Insert(0, g);
				}
			}
			return list;
		}

		// Searched first: top dialog, then the other dialogs, then the other roots (last first).
		static List<GameObject> SearchOrder()
		{
			List<GameObject> order = Dialogs();
			for (int i = Engine.roots.Count - 1; i >= 0; i--)
			{
				GameObject g = Engine.roots[i];
				if (g.activeInHierarchy && !order.Contains(g))
				{
					order.Add(g);
				}
			}
			return order;
		}

		static Text Label(Component c)
		{
			Text t = c.GetComponentInChildren<Text>();
			return t != null && !string.IsNullOrEmpty(t.text) ? t : null;
		}

		public static string Show()
		{
			var sb = new StringBuilder();
			sb.Append("scene: ").Append(SceneManager.GetActiveScene().name);
			var names = new List<string>();
			foreach (GameObject d in Dialogs())
			{
				names.Add(d.name);
			}
			sb.Append("\ndialogs: ").Append(names.Count == 0 ? "-" : string.Join(", ", names));
			foreach (GameObject root in Engine.roots.ToArray())
			{
				var part = new StringBuilder();
				if (root.activeInHierarchy && (ShowTree(root, 0, true, part, new HashSet<Text>(), null) || IsDialog(root)))
				{
					sb.Append(part);
				}
			}
			return sb.ToString();
		}

		// Returns whether anything (a text or button) was shown.
		// Art inside a clickable picture (area) shows where it stands there, in click's units.
		static bool ShowTree(GameObject g, int depth, bool isRoot, StringBuilder sb, HashSet<Text> labels, Transform area)
		{
			var lines = new List<string>();
			var art = new List<string>();
			foreach (Component c in g.components)
			{
				if (c is Button b)
				{
					Text l = Label(b);
					if (l != null)
					{
						labels.Add(l);
					}
					lines.Add("[" + g.name + (l != null && l.text != g.name ? " \"" + OneLine(l.text) + "\"" : "") + "]" + (b.IsInteractable() ? "" : " (off)"));
				}
				else if (c is Toggle tg)
				{
					lines.Add("<" + g.name + " " + (tg.isOn ? "on" : "off") + ">" + (tg.IsInteractable() ? "" : " (off)"));
				}
				else if (c is InputField f)
				{
					lines.Add("{" + g.name + ": \"" + OneLine(f.text) + "\"}");
				}
				else if (c is Text t && !string.IsNullOrEmpty(t.text) && !labels.Contains(t))
				{
					lines.Add("\"" + OneLine(t.text) + "\"");
				}
				else if ((c is IPointerClickHandler || c is IDragHandler) && !(c is Selectable))
				{
					// A picture or panel the player reaches with click or drag, with its size; a picture
					// (the find level has two of one name) is named through its parent.
					lines.Add("<" + (c is IPointerClickHandler && g.transform.parent != null ? g.transform.parent.name + "/" : "") + g.name + ": " + (c is IPointerClickHandler ? "click" : "drag") + " " + Mathf.Round(g.rectTransform.rect.width) + " x " + Mathf.Round(g.rectTransform.rect.height) + ">");
					area = c is IPointerClickHandler ? g.transform : area;
				}
				else if (c is Image im && im.sprite != null && im.sprite.loadedPath != null)
				{
					Vector3 at = area != null ? area.InverseTransformPoint(g.transform.position) : Vector3.zero;
					art.Add("(" + im.sprite.loadedPath + ")" + (area != null ? " at " + Mathf.Round(at.x) + " " + Mathf.Round(at.y) : ""));
				}
			}
			lines.AddRange(art);
			if (isRoot)
			{
				sb.Append('\n').Append(g.name).Append(IsDialog(g) ? " (dialog)" : "");
			}
			foreach (string l in lines)
			{
				sb.Append('\n').Append(new string(' ', 2 * depth + 2)).Append(l);
			}
			bool any = lines.Count > 0;
			// In screen reading order (top to bottom, then left to right); siblings at one spot keep their order.
			foreach (Transform ch in g.rectTransform.children.OrderBy(c => -Mathf.Round(c.localPosition.y)).ThenBy(c => Mathf.Round(c.localPosition.x)))
			{
				if (ch.gameObject.activeSelf)
				{
					any |= ShowTree(ch.gameObject, depth + (lines.Count > 0 ? 1 : 0), false, sb, labels, area);
				}
			}
			return any;
		}

		static string OneLine(string s)
		{
			return (s ?? "").Replace("\r", "").Replace("\n", " / ");
		}

		// ---- input ----
		static T FindActive<T>(string name, Func<T, bool> ok) where T : Component
		{
			foreach (GameObject root in SearchOrder())
			{
				foreach (T c in root.GetComponentsInChildren<T>())
				{
					Text l = Label(c);
					if ((string.Equals(c.gameObject.name, name, StringComparison.OrdinalIgnoreCase) || (l != null && string.Equals(l.text.Trim(), name, StringComparison.OrdinalIgnoreCase))) && ok(c))
					{
						return c;
					}
				}
			}
			return null;
		}

		// By its name, or by its parent's name and its own: "upContainer/Level_101(Clone)".
		static GameObject FindObject(string name)
		{
			foreach (GameObject root in SearchOrder())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (string.Equals(t.gameObject.name, name, StringComparison.OrdinalIgnoreCase) || (t.parent != null && string.Equals(t.parent.name + "/" + t.gameObject.name, name, StringComparison.OrdinalIgnoreCase)))
					{
						return t.gameObject;
					}
				}
			}
			return null;
		}

		static void Tap(string name)
		{
			if (name.Length == 0)
			{
				Say("usage: tap NAME");
				return;
			}
			Button b = FindActive<Button>(name, x => x.IsInteractable());
			if (b != null)
			{
				Press();
				// The button's onClick is invoked directly, with no raycast or pointer events. A
				// button covered by another still takes the tap, unlike a Unity touch, where the
				// EventSystem sends the tap to the topmost target under the finger.
				Engine.Guard(() => b.onClick.Invoke());
				return;
			}
			Toggle tg = FindActive<Toggle>(name, x => x.IsInteractable());
			if (tg != null)
			{
				Press();
				Engine.Guard(() => tg.isOn = !tg.isOn);
				return;
			}
			Say(FindActive<Selectable>(name, x => true) != null ? "button " + name + " is not interactable" : "no active button " + name);
		}

		// The press also shows as a mouse button down and up on the next frame.
		static void Press()
		{
			Input.mouseDown = Input.mouseUp = true;
		}

		static void TypeText(string[] parts)
		{
			if (parts.Length < 2)
			{
				Say("usage: type NAME TEXT");
				return;
			}
			InputField f = FindActive<InputField>(parts[1], x => true);
			if (f == null)
			{
				Say("no active input field " + parts[1]);
				return;
			}
			string text = string.Join(" ", parts, 2, parts.Length - 2);
			Engine.Guard(() => f.text = text);
			Engine.Guard(() => f.onEndEdit.Invoke(text));
		}

		// World origin is the screen's centre; screen points start at the bottom left.
		static Vector2 ToScreen(Vector3 world)
		{
			return new Vector2(world.x + Screen.width / 2f, world.y + Screen.height / 2f);
		}

		static PointerEventData Pointer(Vector2 pos)
		{
			return new PointerEventData(null) { position = pos, pressPosition = pos };
		}

		static void Click(string[] parts)
		{
			GameObject g = parts.Length >= 4 ? FindObject(parts[1]) : null;
			if (g == null)
			{
				Say(parts.Length < 4 ? "usage: click NAME X Y (X, Y: a point in NAME's own units from its centre, y up)" : "no active object " + parts[1]);
				return;
			}
			Vector2 pos = ToScreen(g.transform.TransformPoint(new Vector3(Num(parts[2]), Num(parts[3]), 0f)));
			PointerEventData e = Pointer(pos);
			Press();
			bool any = false;
			// The named object's own handlers get the events whatever lies above that point. In
			// Unity the EventSystem sends them to the object its raycast hits there.
			foreach (IPointerDownHandler h in g.GetComponents<IPointerDownHandler>())
			{
				any = true;
				Engine.Guard(() => h.OnPointerDown(e));
			}
			foreach (IPointerUpHandler h in g.GetComponents<IPointerUpHandler>())
			{
				any = true;
				Engine.Guard(() => h.OnPointerUp(e));
			}
			foreach (IPointerClickHandler h in g.GetComponents<IPointerClickHandler>())
			{
				any = true;
				Engine.Guard(() => h.OnPointerClick(e));
			}
			if (!any)
			{
				Say("no pointer handler on " + g.name);
			}
		}

		static void Drag(string[] parts)
		{
			GameObject g = parts.Length >= 4 ? FindObject(parts[1]) : null;
			if (g == null)
			{
				Say(parts.Length < 4 ? "usage: drag NAME DX DY" : "no active object " + parts[1]);
				return;
			}
			Vector2 start = ToScreen(g.transform.position);
			Vector2 delta = new Vector2(Num(parts[2]), Num(parts[3]));
			// Begin, a single drag step of the whole delta, and end all come in one command. A
			// Unity drag starts only after the pointer passes the drag threshold, and OnDrag is
			// spread over the frames of the motion.
			PointerEventData e = Pointer(start);
			e.dragging = true;
			bool any = false;
			foreach (IBeginDragHandler h in g.GetComponents<IBeginDragHandler>())
			{
				any = true;
				Engine.Guard(() => h.OnBeginDrag(e));
			}
			e.delta = delta;
			e.position = start + delta;
			Input.mouseDelta = delta;
			foreach (IDragHandler h in g.GetComponents<IDragHandler>())
			{
				any = true;
				Engine.Guard(() => h.OnDrag(e));
			}
			e.dragging = false;
			foreach (IEndDragHandler h in g.GetComponents<IEndDragHandler>())
			{
				any = true;
				Engine.Guard(() => h.OnEndDrag(e));
			}
			if (!any)
			{
				Say("no drag handler on " + g.name);
			}
		}
	}
}
