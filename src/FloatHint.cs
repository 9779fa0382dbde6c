using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hint flight: a marker (a HintAnim, prefab "Prefabs/FloatHint") flies from a tool button to
/// the hinted spot: the find game's magnifier or the word game's answer slot.
/// </summary>
public static class FloatHint
{
	/// <summary>
	/// onComplete runs when the marker arrives over the magnifier.
	/// </summary>
	public static void Show(Canvas canvas, Vector3 fromPosition, AnswerPosition target, Action onComplete)
	{
		Fly(canvas.transform, fromPosition, target.AnswerTransform.position, () => onComplete());
	}

	/// <summary>
	/// Puts a marker under parent and flies it; callback runs when it arrives.
	/// </summary>
	public static void Fly(Transform parent, Vector3 fromPosition, Vector3 toPosition, TweenCallback callback)
	{
		HintAnim anim = UnityEngine.Object.Instantiate(Resources.Load<HintAnim>("Prefabs/FloatHint"), parent, false);
		anim.StartWith(fromPosition, toPosition, callback);
	}
}
