/*
 * Plays a timed police-car intro: the view fades in, a mask fades off a horizontally scrolling
 * background, the car drives in from the left to its authored position, a text bubble pops in and
 * types the context's text, then shrinks away and the car drives off to the right. Initialize
 * records the authored car position and sets every element to its start state, which the open
 * sequence depends on. The open sequence calls Close itself, and DoCloseAction fades the mask back
 * in before DidClose. Update scrolls the background material every frame once Initialize has
 * cached it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PoliceCarDialog : DialogBase<PoliceCarDialogContext>
{
	public override DialogType DialogType
	{
		get
		{
			return DialogType.PoliceCarDialog;
		}
	}

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		// Must be read before the car is moved off-screen below, because both the entrance and
		// exit tweens are computed from this authored position.
		carOriginalPos = policeCar.localPosition;

		// The material instance taken from the Image is what Update scrolls; its offset is zeroed
		// so spriteUV starts at (0, 0).
		rollingBgMat = rollingBg.material;
		rollingBgMat.mainTextureOffset = Vector2.zero;
		spriteUV = rollingBgMat.mainTextureOffset;

		UnityUtil.SetAlpha(mask, 1f);
		canvasGroup.alpha = 0.1f;
		rollingBg.gameObject.SetActive(false);
		// Vector3.forward is (0, 0, 1), so the bubble has no width or height until the OutBack
		// scale tween grows it to 1.
		textBox.localScale = Vector3.forward;
		
		// 警車位置
		policeCar.localPosition = new Vector3((carOriginalPos.x - policeCar.rect.width - Reg.ScreenSize.x) / 2,
			carOriginalPos.y + 15, carOriginalPos.z);
	}

	protected override void DoOpenAction()
	{
		// Timeline: fade in 0 to 0.5 s, mask 0.5 to 1.0, car in 1.0 to 1.5, bubble 1.5 to 1.95,
		// text starts at 1.95, hold to 2.95, bubble shrink to 3.40, wait to 3.85, car exit 3.85 to
		// 4.85.
		Sequence sequence = DOTween.Sequence();
		float fadeDuration = 0.5f;
		float textDuration = 0.45f;
		sequence.Append(canvasGroup.DOFade(1, fadeDuration));
		sequence.AppendCallback(() =>
		{
			rollingBg.gameObject.SetActive(true);
		});
		sequence.Append(mask.DOFade(0, fadeDuration));
		sequence.Append(policeCar.DOLocalMove(carOriginalPos, fadeDuration));
		sequence.Append(textBox.DOScale(1, textDuration).SetEase(Ease.OutBack));
		sequence.AppendCallback(() =>
		{
			policeTalk.StartEffect(dialogContext.text, null);
		});
		sequence.AppendInterval(1f);
		sequence.Append(textBox.DOScale(0, textDuration));
		sequence.Join(textBox.GetComponent<Image>().DOFade(0, textDuration));
		sequence.AppendInterval(textDuration);
		//　警車離開
		sequence.Append(policeCar.DOLocalMove(new Vector3(carOriginalPos.x + Reg.ScreenSize.x + policeCar.rect.width / 2,
			   carOriginalPos.y + 10, carOriginalPos.z), 1.0f));
		// InsertCallback uses absolute time, so Close fires at 4.5 s, while the car is still 0.35
		// s from finishing its exit.
		sequence.InsertCallback(4.5f, () =>
		{
			Close();
		});
	}

	protected override void DoCloseAction()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(mask.DOFade(1, 0.4f));
		sequence.AppendCallback(() =>
		{
			rollingBg.gameObject.SetActive(false);
		});
		sequence.Join(canvasGroup.DOFade(0, 0.4f));
		sequence.AppendCallback(() =>
		{
			DidClose();
		});
	}

	private void Update()
	{
		if (null != rollingBgMat)
		{
			// The compound assignment also writes back to spriteUV.x, so the offset keeps growing
			// by currentSpeed (10) units per second.
			rollingBgMat.mainTextureOffset =
				new Vector2(spriteUV.x += Time.deltaTime * currentSpeed, spriteUV.y);
		}
	}

	[SerializeField]
	private Image mask;
	[SerializeField]
	private Image rollingBg;
	[SerializeField]
	private RectTransform policeCar;
	[SerializeField]
	private RectTransform textBox;
	[SerializeField]
	private TextUpdateAnimation policeTalk;
	private Vector3 carOriginalPos;
	private Vector2 spriteUV;
	private Material rollingBgMat;
	private bool speedUp;
	private float currentSpeed = 10.0f;
}
