// Stand-in for Unity's Input and KeyCode (UnityEngine): fed by the player (back = Escape for one frame); no mouse or touch unless the player gives one.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static bool mouseDown, mouseUp;

		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		// The pointer's movement in this frame (set by the player's drag), for the mouse axes.
		internal static Vector2 mouseDelta;

		// "Mouse X" / "Mouse Y": the pointer's movement this frame times the default sensitivity 0.1.
		public static float GetAxis(string axisName)
		{
			return axisName == "Mouse X" ? mouseDelta.x * 0.1f : axisName == "Mouse Y" ? mouseDelta.y * 0.1f : 0f;
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
			touches.Clear();
			mouseDown = mouseUp = false;
			mouseDelta = Vector2.zero;
		}
	}
}
