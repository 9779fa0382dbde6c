// Stand-in for Unity's Camera and RectTransformUtility (UnityEngine): screen pixels (origin bottom left) map to world points with the screen centre at the world origin, as the UI's root canvases lie.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// A camera that no scene holds, used when no active scene camera exists.
		private static Camera fallback;

		public static Camera main
		{
			get
			{
				Camera c = Object.FindObjectOfType<Camera>();
				if (c != null)
				{
					return c;
				}
				if (ReferenceEquals(fallback, null))
				{
					fallback = new Camera();
					fallback.name = "Main Camera";
				}
				return fallback;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z);
		}
	}

	public static class RectTransformUtility
	{
		// The point of the screen in the rect's local space; the camera only names the space, which is the same for all here.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world = new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0f);
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}
