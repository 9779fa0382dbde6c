using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typewriter effect: types a text into its Text a few letters at a time, then calls back.
/// </summary>
public class TextUpdateAnimation : MonoBehaviour
{
	[SerializeField]
	private Text text;
	/// <summary>
	/// Seconds per letter.
	/// </summary>
	[SerializeField]
	private float letterInterval = 0.05f;

	private Sequence tweener;

	private void OnDestroy()
	{
		tweener.Kill();
		tweener = null;
	}

	/// <summary>
	/// Starts typing content from an empty text; a running effect is stopped first, without its
	/// callback. onComplete may be null.
	/// </summary>
	public void StartEffect(string content, Action onComplete)
	{
		tweener.Kill();
		text.text = string.Empty;
		string value = content ?? string.Empty;

		tweener = DOTween.Sequence();
		tweener.Append(text.DOText(value, letterInterval * value.Length, true));
		tweener.AppendCallback(() =>
		{
			// The full text is set again in case the tween ended between two letters.
			text.text = value;
			tweener = null;
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
