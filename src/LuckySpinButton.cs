using DG.Tweening;
using UnityEngine;

/// <summary>
/// The lucky spin wheel on the level-clear video button: it turns for as long as it loops.
/// </summary>
public class LuckySpinButton : MonoBehaviour
{
	[SerializeField]
	private RectTransform wheel;

	private Tweener tweener;

	private void OnDestroy()
	{
		tweener.Kill();
		tweener = null;
	}

	public void SetLoop(bool loop)
	{
		tweener.Kill();
		tweener = null;
		if (loop)
		{
			// Turns 30 degrees a second, adding on each loop, like the shop's coin light.
			tweener = wheel.DORotate(Vector3.forward * -30f, 1f);
			tweener.SetLoops(-1, LoopType.Incremental);
		}
	}
}
