// Stand-in for Unity's Input and KeyCode (UnityEngine): fed by the player (back = Escape for one frame); no mouse or touch unless the player gives one.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseUp;

		// One finger or many, the player gives no touches.
		public static bool multiTouchEnabled
		{
			set { }
		}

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
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new System.ArgumentOutOfRangeException(nameof(index));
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
			mouseDown = mouseUp = false;
			mouseDelta = Vector2.zero;
		}
	}
}
