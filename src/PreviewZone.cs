using DG.Tweening;
using UnityEngine;

/// <summary>
/// The answer row: one PreviewItem slot per answer letter. Typed letters fill the slots from the
/// left, hint letters show faintly in empty slots, and the blinking cursor marks the next slot.
/// Tapping a filled slot sends "letter_backspace" with the slot index.
/// </summary>
public class PreviewZone : MonoBehaviour
{
	/// <summary>
	/// The slots of the current level, one per answer letter; rebuilt by SetData.
	/// </summary>
	public PreviewItem[] items = new PreviewItem[0];

	[SerializeField]
	private RectTransform container;
	[SerializeField]
	private PreviewItem itemPrefab;

	private LevelProgressInfo progressInfo;
	private AnswerInfo inputLetters = new AnswerInfo();
	private bool enableBackSpace = true;
	private Vector2 preferredItemSize;
	private Sequence tweener;

	public void Init()
	{
		preferredItemSize = itemPrefab.MyTransform.sizeDelta;
	}

	public void Dispose()
	{
		tweener.Kill();
		tweener = null;
		ClearItems();
		inputLetters.Clear();
		progressInfo = null;
	}

	private void OnDestroy()
	{
		tweener.Kill();
		tweener = null;
	}

	/// <summary>
	/// Builds one slot per answer letter, centred in the container, and shows the level's hints.
	/// </summary>
	public void SetData(LevelProgressInfo info)
	{
		tweener.Kill();
		tweener = null;
		ClearItems();
		inputLetters.Clear();
		progressInfo = info;

		int count = info.LengthOfAnswer;
		int padding = 15;
		Vector2 size = preferredItemSize;
		float width = container.rect.width;
		if (count > 0 && width > 0)
		{
			// Slots shrink to fit the row but never grow past the prefab size.
			float cellWidth = (width - (count - 1) * padding) / count;
			float scale = Mathf.Min(1f, cellWidth / preferredItemSize.x);
			size = new Vector2(preferredItemSize.x * scale, preferredItemSize.y * scale);
		}
		float ox = (count - 1) * (size.x + padding) * -0.5f;

		items = new PreviewItem[count];
		for (int i = 0; i < count; i++)
		{
			PreviewItem item = Instantiate(itemPrefab, container, false);
			// Named by position (Slot1 is the first letter), so a slot can be tapped by name.
			item.name = "Slot" + (i + 1);
			item.MyTransform.anchoredPosition = new Vector2(ox + i * (size.x + padding), 0);
			item.Init(size);
			int index = i;
			item.AddListener(() => OnItemClicked(index));
			items[i] = item;
		}

		RefreshItems();
		UpdateCursor();
	}

	public void SetEnableBackSpace(bool value)
	{
		enableBackSpace = value;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].SetClickable(enableBackSpace && i < inputLetters.Count);
		}
	}

	/// <summary>
	/// Puts a tapped letter into the next empty slot.
	/// </summary>
	public void Append(LetterInfo letter)
	{
		if (inputLetters.Count >= items.Length)
		{
			return;
		}

		// A copy, so the slot shows a plain typed letter whatever the tile's own state is.
		LetterInfo info = LetterInfo.Create(letter.Letter, letter.Index, ColorState.None);
		inputLetters.Add(info);
		PreviewItem item = items[inputLetters.Count - 1];
		item.SetData(info);
		item.SetClickable(enableBackSpace);
		item.MyTransform.localScale = Vector3.one * 0.8f;
		item.MyTransform.DOScale(1f, 0.15f).SetEase(Ease.OutBack);
		UpdateCursor();
	}

	/// <summary>
	/// Drops the typed letters from index on, as GameView does with its input.
	/// </summary>
	public void OnBackspace(int index)
	{
		inputLetters.BackSpace(index);
		RefreshItems();
		UpdateCursor();
	}

	/// <summary>
	/// Turns every slot green and bounces them one after another, then calls back.
	/// </summary>
	public void PlayCorrectAnim(TweenCallback callback)
	{
		tweener.Kill();
		tweener = DOTween.Sequence();
		for (int i = 0; i < items.Length; i++)
		{
			PreviewItem item = items[i];
			char letter = i < inputLetters.Count ? inputLetters[i].Letter : progressInfo.Answer[i];
			item.SetData(LetterInfo.Create(letter, i, ColorState.GREEN));
			item.SetClickable(false);
			item.Cursor.StopAnim();

			Sequence s = DOTween.Sequence();
			s.AppendInterval(i * 0.08f);
			s.Append(item.MyTransform.DOScale(1.2f, 0.15f));
			s.Append(item.MyTransform.DOScale(1f, 0.15f));
			tweener.Join(s);
		}
		tweener.AppendInterval(0.3f);
		tweener.AppendCallback(() =>
		{
			tweener = null;
			if (callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// Shows the colours of the graded word (green, yellow, gray), shakes the row, then empties
	/// the typed letters and calls back.
	/// </summary>
	public void PlayWrongAnim(TweenCallback callback)
	{
		// GameView has stored the graded word in the progress before this is called.
		string word = inputLetters.Answer;
		UserAnswerState answerState = progressInfo.UserAnswerStates.FindLast(x => word.Equals(x.Word));
		for (int i = 0; i < inputLetters.Count; i++)
		{
			items[i].SetData(LetterInfo.Create(inputLetters[i].Letter, i, answerState.GetColorState(i)));
			items[i].SetClickable(false);
		}
		PlayShake(0.8f, callback);
	}

	/// <summary>
	/// Shakes the row for a word that is not in the dictionary, then empties it and calls back.
	/// </summary>
	public void PlayIllegalAnim(TweenCallback callback)
	{
		for (int i = 0; i < items.Length; i++)
		{
			items[i].SetClickable(false);
		}
		PlayShake(0.2f, callback);
	}

	/// <summary>
	/// Flies the hint marker from the tool button to the hinted slot; the callback runs when it
	/// arrives (GameView then calls ResetNow, which shows the new hint).
	/// </summary>
	public void RevealHint(LetterInfo hint, Vector3 fromPosition, TweenCallback callback)
	{
		FloatHint.Fly(transform, fromPosition, items[hint.Index].MyTransform.position, callback);
	}

	/// <summary>
	/// Empties the typed letters at once and shows the slots as the progress has them.
	/// </summary>
	public void ResetNow()
	{
		tweener.Kill();
		tweener = null;
		inputLetters.Clear();
		foreach (var item in items)
		{
			item.MyTransform.localScale = Vector3.one;
		}
		RefreshItems();
	}

	/// <summary>
	/// The cursor blinks under the next empty slot and is hidden under filled ones; later slots
	/// keep the look PreviewItem.SetData gave them (faint under a hint).
	/// </summary>
	public void UpdateCursor()
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (i == inputLetters.Count)
			{
				items[i].Cursor.StartAnim();
			}
			else if (i < inputLetters.Count)
			{
				items[i].Cursor.StopAnim();
			}
		}
	}

	private void OnItemClicked(int index)
	{
		// Only a filled slot takes a tap; the index is the number of letters kept.
		if (enableBackSpace && index < inputLetters.Count)
		{
			Reg.EventBus.DispatchEvent<int>("letter_backspace", index);
		}
	}

	private void PlayShake(float holdTime, TweenCallback callback)
	{
		tweener.Kill();
		float x = container.anchoredPosition.x;
		tweener = DOTween.Sequence();
		tweener.Append(container.DOAnchorPosX(x + 20f, 0.05f));
		tweener.Append(container.DOAnchorPosX(x - 20f, 0.1f));
		tweener.Append(container.DOAnchorPosX(x + 12f, 0.08f));
		tweener.Append(container.DOAnchorPosX(x - 12f, 0.08f));
		tweener.Append(container.DOAnchorPosX(x, 0.05f));
		tweener.AppendInterval(holdTime);
		tweener.AppendCallback(() =>
		{
			tweener = null;
			inputLetters.Clear();
			RefreshItems();
			UpdateCursor();
			if (callback != null)
			{
				callback();
			}
		});
	}

	private void RefreshItems()
	{
		for (int i = 0; i < items.Length; i++)
		{
			LetterInfo info = i < inputLetters.Count ? inputLetters[i] : GetHint(i);
			items[i].SetData(info);
			items[i].SetClickable(enableBackSpace && i < inputLetters.Count);
		}
	}

	private LetterInfo GetHint(int index)
	{
		return progressInfo.Hints.Find(x => x.Index == index);
	}

	private void ClearItems()
	{
		foreach (var item in items)
		{
			if (item != null)
			{
				item.Dispose();
				Destroy(item.gameObject);
			}
		}
		items = new PreviewItem[0];
	}
}
