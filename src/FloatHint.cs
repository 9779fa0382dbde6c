using System;
using UnityEngine;

/// <summary>
/// The find game's hint flight: a marker (a HintAnim, prefab "Prefabs/FloatHint") flies from the
/// hint button to the magnifier shown over the difference.
/// </summary>
public static class FloatHint
{
	/// <summary>
	/// onComplete runs when the marker arrives, or at once when the prefab is missing.
	/// </summary>
	public static void Show(Canvas canvas, Vector3 fromPosition, AnswerPosition target, Action onComplete)
	{
		HintAnim prefab = Resources.Load<HintAnim>("Prefabs/FloatHint");
		if (prefab == null || target == null || target.AnswerTransform == null)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			return;
		}

		HintAnim anim = UnityEngine.Object.Instantiate(prefab, canvas.transform, false) as HintAnim;
		anim.gameObject.SetActive(true);
		anim.StartWith(fromPosition, target.AnswerTransform.position, () =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
