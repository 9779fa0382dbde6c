// Stand-in for Unity's SceneManager, Scene and AsyncOperation (UnityEngine.SceneManagement): scenes built from play/Scenes/<name>.json on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; private set; }
		public event Action<AsyncOperation> completed;

		internal void Finish()
		{
			isDone = true;
			completed?.Invoke(this);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		sealed class Load
		{
			internal string name;
			internal AsyncOperation op;
		}

		static readonly List<Load> pending = new List<Load>();
		static Scene active;

		public static Scene GetActiveScene()
		{
			return active;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			// Any name is queued here. A missing scene file throws only when Tick tries to load it
			// on a later frame, while Unity reports the missing scene in the LoadSceneAsync call
			// itself.
			var l = new Load { name = sceneName, op = new AsyncOperation() };
			pending.Add(l);
			return l.op;
		}

		// Called at the start of each frame: loads requested on an earlier frame happen now.
		internal static void Tick()
		{
			foreach (Load l in pending.ToArray())
			{
				if (l.op.allowSceneActivation)
				{
					pending.Remove(l);
					Engine.Guard(() => LoadNow(l.name));
					l.op.Finish();
				}
			}
		}

		internal static void LoadNow(string sceneName)
		{
			string file = Path.Combine(Player.ScenesDir, sceneName + ".json");
			if (!File.Exists(file))
			{
				throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings (no " + file + ")");
			}
			foreach (GameObject g in Engine.roots.ToArray())
			{
				if (!g.dontDestroy)
				{
					Engine.DestroyNow(g);
				}
			}
			active = new Scene { name = sceneName };
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				Builder.BuildScene(doc.RootElement.GetProperty("roots"));
			}
		}

		internal static void Clear()
		{
			pending.Clear();
			active = default(Scene);
		}
	}
}
