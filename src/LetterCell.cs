using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One tappable letter tile of the operate zone. Its Button object is named after the letter and
/// its Text label shows the letter, so a tile can be found by its letter.
/// </summary>
public class LetterCell : MonoBehaviour
{
	[SerializeField]
	private Button button;
	[SerializeField]
	private Image bgImage;
	[SerializeField]
	private Text letterText;
	[SerializeField]
	private CanvasGroup canvasGroup;
	[SerializeField]
	private Color normalColor = Color.white;
	[SerializeField]
	private Color grayColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	[SerializeField]
	private Sprite normalSprite;
	[SerializeField]
	private Sprite graySprite;

	private bool enableState = true;
	/// <summary>
	/// Set when a tap on the tile is taken, so the same tile cannot be typed twice before the
	/// operate zone hides it; cleared when the tile is shown again.
	/// </summary>
	private bool isUsed;
	private Tweener tweener;

	public RectTransform MyTransform
	{
		get { return transform as RectTransform; }
	}

	public CanvasGroup CanvasGroup
	{
		get { return canvasGroup; }
	}

	public LetterInfo Info { get; private set; }

	public bool Clickable { get; set; }

	public void Init()
	{
		enableState = true;
		isUsed = false;
		// Added before any listener of the operate zone, so it sees Clickable as it was at the tap.
		button.onClick.AddListener(OnButtonClicked);
		UpdateInteractable();
	}

	public void Dispose()
	{
		tweener.Kill();
		tweener = null;
		button.onClick.RemoveAllListeners();
		Clickable = false;
	}

	private void OnDestroy()
	{
		tweener.Kill();
		tweener = null;
	}

	public void SetSize(Vector2 size)
	{
		MyTransform.sizeDelta = size;
	}

	public void SetData(LetterInfo info)
	{
		Info = info;
		string letter = info.UpperLetter.ToString();
		letterText.text = letter;
		button.gameObject.name = letter;
		isUsed = false;
		UpdateAppearance();
		UpdateInteractable();
	}

	public void AddListener(UnityAction action)
	{
		button.onClick.AddListener(action);
	}

	/// <summary>
	/// A useless (gray) letter is drawn grayed out, on its gray sprite; any other state has the normal look.
	/// </summary>
	public void UpdateAppearance()
	{
		bool isGray = Info != null && Info.State == ColorState.GRAY;
		bgImage.color = isGray ? grayColor : normalColor;
		bgImage.sprite = isGray ? graySprite : normalSprite;
		Color color = letterText.color;
		color.a = isGray ? 0.4f : 1f;
		letterText.color = color;
	}

	/// <summary>
	/// Shows the tile again after its letter left the answer row.
	/// </summary>
	public void Display()
	{
		isUsed = false;
		if (!gameObject.activeSelf)
		{
			tweener.Kill();
			gameObject.SetActive(true);
			MyTransform.localScale = Vector3.forward;
			tweener = MyTransform.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
		}
		UpdateInteractable();
	}

	/// <summary>
	/// Hides the tile while its letter is in the answer row.
	/// </summary>
	public void Hide()
	{
		tweener.Kill();
		tweener = null;
		MyTransform.localScale = Vector3.one;
		gameObject.SetActive(false);
	}

	public void SetEnableState(bool value)
	{
		enableState = value;
		UpdateInteractable();
	}

	private void OnButtonClicked()
	{
		if (Clickable && enableState)
		{
			isUsed = true;
			UpdateInteractable();
		}
	}

	private void UpdateInteractable()
	{
		button.interactable = enableState && !isUsed;
	}
}
