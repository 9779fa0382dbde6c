// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine): sorting and group state only, nothing is drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public string sortingLayerName = "Default";
		public bool overrideSorting;

		// Nothing is drawn, so the camera is not kept.
		public Camera worldCamera
		{
			set { }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool ignoreParentGroups;
	}
}
