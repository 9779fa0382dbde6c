/*
 * Shows a progress screen: a caption panel drops into place, a bar grows to progressRatio of its
 * full width while the caption types out, and a progress label fades in, after which the dialog
 * closes itself. The running sequence is kept in tweener so the next button and WillClose can kill
 * it. The next button snaps every element to its end state and closes 0.2 s later. DoCloseAction
 * reuses tweener to move the caption up by a screen height and fade the group out before DidClose.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ProgressDialog : DialogBase
{
	public override DialogType DialogType => DialogType.ProgressDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		nextButton.onClick.AddListener(OnNextButtonClicked);		
	}

	protected override void DoOpenAction()
	{
		// A zero-duration fade hides the label at once so it can fade in near the end.
		progressText.DOFade(0, 0);
		tweener = DOTween.Sequence();
		float duration = 0.5f;

		// Total open time: 0.2 wait, 0.55 drop, 0.1 wait, 1.0 bar and text, 0.3 label fade, 1.0
		// hold, so Close runs about 3.15 s after opening.
		tweener.AppendInterval(duration * 0.4f);
		tweener.Append(saying.transform.DOLocalMoveY(sayingPosition.y, 0.55f).SetEase(Ease.OutBack));
		tweener.AppendInterval(duration * 0.2f);
		// Only x is scaled: with progressRatio 0.6 and a 500-wide full size, the bar ends 300 wide
		// at full height.
		tweener.Append(progressRatioImage.rectTransform.DOSizeDelta(progressRatioSize * new Vector2(progressRatio, 1), 1f));
		tweener.Join(sayingText.DOText(sayingStr, 1f));
		tweener.Append(progressText.DOFade(1, duration * 0.6f));
		tweener.AppendInterval(duration * 2);
		tweener.OnComplete(() =>
		{
			Close();
		});
	}

	protected override void WillClose()
	{
		if (null != tweener)
		{
			// Killing the sequence also drops its OnComplete, so the automatic Close cannot fire
			// later.
			tweener.Kill();
			tweener = null;
		}

		nextButton.onClick.RemoveAllListeners();
		base.WillClose();
	}

	protected override void DoCloseAction()
	{
		tweener = DOTween.Sequence();
		tweener.Append(saying.transform.DOLocalMoveY(Reg.ScreenSize.y + sayingPosition.y, 0.7f).SetEase(Ease.OutBack));
		tweener.Append(canvasGroup.DOFade(0, 0.2f));
		tweener.OnComplete(() =>
		{
			DidClose();
		});
	}

	private void OnNextButtonClicked()
	{
		if (null != tweener)
		{
			tweener.Kill();
			tweener = null;
		}
		progressRatioImage.rectTransform.sizeDelta = progressRatioSize * new Vector2(progressRatio, 1);
		sayingText.text = sayingStr;
		// Zero-duration tweens put the caption and label straight into their final state.
		saying.transform.DOLocalMoveY(sayingPosition.y, 0);
		progressText.DOFade(1, 0);
		Timer.Schedule(.2f, () =>
		{
			Close();
		}, this);
	}

	[SerializeField]
	private Image progressBarImage;
	[SerializeField]
	private Image progressRatioImage;
	[SerializeField]
	private Text sayingText;
	[SerializeField]
	private Text progressText;
	[SerializeField]
	private Button nextButton;
	[SerializeField]
	private GameObject saying;
	private Vector3 progressRatioSize;
	private float progressRatio;
	private float theLastProgressRatio;
	private string sayingStr;
	private Vector3 sayingPosition;
}
