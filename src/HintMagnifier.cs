using DG.Tweening;
using UnityEngine;

/// <summary>
/// The find game's hint: a magnifier that zooms in over the spot of a difference and keeps
/// pulsing until it is destroyed.
/// </summary>
public class HintMagnifier : MonoBehaviour
{
	private Sequence tweener;

	/// <summary>
	/// Puts a magnifier (prefab "Prefabs/HintMagnifier") under parent at the given anchored
	/// position and plays its zoom.
	/// </summary>
	public static HintMagnifier Zoom(Transform parent, Vector2 position)
	{
		HintMagnifier magnifier = Instantiate(Resources.Load<HintMagnifier>("Prefabs/HintMagnifier"), parent, false);
		magnifier.PlayZoom(position);
		return magnifier;
	}

	private void OnDestroy()
	{
		tweener.Kill();
		tweener = null;
	}

	private void PlayZoom(Vector2 position)
	{
		RectTransform myTransform = transform as RectTransform;
		myTransform.anchoredPosition = position;
		myTransform.localScale = Vector3.forward;

		tweener = DOTween.Sequence();
		tweener.Append(myTransform.DOScale(1f, 0.4f).SetEase(Ease.OutBack));
		tweener.AppendCallback(() =>
		{
			// After the zoom in, a slow pulse keeps the spot noticed.
			tweener = DOTween.Sequence();
			tweener.Append(myTransform.DOScale(1.1f, 0.5f));
			tweener.Append(myTransform.DOScale(1f, 0.5f));
			tweener.SetLoops(-1);
		});
	}
}
