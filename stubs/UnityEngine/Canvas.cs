// Stand-in for Unity's Canvas and CanvasGroup (UnityEngine): sorting and group state only, nothing is drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		private Camera camera;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public bool overrideSorting;

		public Camera worldCamera
		{
			get { return camera; }
			set { camera = value; }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}
