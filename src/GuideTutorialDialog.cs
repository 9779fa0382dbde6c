/*
 * Shows a tutorial overlay: a mask that shrinks onto one spot, a looping hand animation and an
 * optional speech panel that slides in. Initialize reads the positions, scale and text from the
 * dialog context and lets an attached context object hook in. DoOpenAction then starts the tweens,
 * and WillClose detaches that object and stops the hand loop. Escape never closes the dialog.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GuideTutorialDialog : DialogBase<GuideTutorialDialogContext> {

	[SerializeField] private Image _mask;
	[SerializeField] private Image _hand;
	[SerializeField] private Image _halo;
	[SerializeField] private RectTransform saying;
	[SerializeField] private Text content;

	private Vector3 _maskPosition, _maskScale, _handClickPosition;
	private Vector3 _handTarget;
	// The endless hand loop, killed when the dialog closes.
	private Sequence handSequence;
	private string prevSortingLayerName;
	public override DialogType DialogType{ get { return DialogType.GuideTutorialDialog; } }

	private float originPositionX;
	private float sayingRectX;
	public override void Initialize (DialogContext context)
	{
		base.Initialize (context);

		sayingRectX = Reg.ScreenSize.x - 60;
		// Puts the panel off to the right, half a screen width past sayingRectX, so PlaySayingAnim
		// can slide its anchored X in to 0.
		saying.transform.localPosition = new Vector3(sayingRectX + Reg.ScreenSize.x /2, saying.transform.localPosition.y, 0);
		_maskPosition = dialogContext.MaskPosition;
        _maskScale = new Vector3(dialogContext.MaskScaleValue, dialogContext.MaskScaleValue, 1);

		// Without a HandPosition in the context, the hand starts on the mask centre.
		_handClickPosition = dialogContext.HandPosition.HasValue ? dialogContext.HandPosition.Value : _maskPosition;
		if (string.IsNullOrEmpty(dialogContext.content)) {
			saying.gameObject.SetActive(false);
		} else {
			saying.gameObject.SetActive(true);
			content.text = dialogContext.content;
		}
		if (dialogContext.Object != null) {
			dialogContext.Object.OnAttach(this);
		}
	}

	protected override void WillClose ()
	{
		if (dialogContext.Object != null) {
			dialogContext.Object.OnDetach();
		}
		// The hand sequence loops forever, so it has to be killed here.
		handSequence.Kill();

		base.WillClose ();
	}

	protected override void DoOpenAction ()
	{
		PlayMaskAnim();
 
		// With a Target the hand glides from its start point to the target and the halo stays
		// hidden; otherwise it taps in place with a halo pulse.
		if (dialogContext.Target.HasValue) {
			_halo.gameObject.SetActive(false);
			PlayHandClickAnim(dialogContext.Target.Value);
		} else {
			PlayHandClickAnim ();
		}
		PlaySayingAnim();
	}

	protected override void DoCloseAction ()
	{
		DidClose();
	}

	public override bool ShouldCloseOnEscape ()
	{
		return false;
	}

	private void PlayMaskAnim()
	{
		_mask.transform.position = _maskPosition;
		// Starts at five times the final scale and shrinks over 0.6 s; DOKill first stops any
		// earlier tween on the mask.
		_mask.transform.localScale = _maskScale * 5;
		_mask.transform.DOKill();
		_mask.transform.DOScale(_maskScale, 0.6f);
	}

    private void PlaySayingAnim() {
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        tweener.Join( saying.DOAnchorPosX(0, 0.8f));
    }
 
	private void PlayHandClickAnim(Vector3 target)
	{
		_hand.transform.position = _handClickPosition + new Vector3(1,-1,0);
		// Start and target both get the same (1,-1) offset, so the path keeps its shape.
		target = target + new Vector3(1,-1,0);
		Sequence sequence = handSequence = DOTween.Sequence();
		sequence.Append(_hand.transform.DOMove(target, 1.5f));
		sequence.Join(_hand.transform.DOScale(Vector3.one, 0.4f));
		// A loop count of -1 repeats the sequence endlessly.
		sequence.SetLoops(-1);
	}

	private void PlayHandClickAnim()
    {
		_hand.transform.position = _handClickPosition + new Vector3(1,-1,0);
		_halo.transform.localScale = Vector3.zero;
		Sequence sequence = handSequence = DOTween.Sequence();
		// Each 0.8 s cycle shrinks the hand to 0.9, then grows the halo from 0 to 1 while it fades
		// and the hand returns to full size.
		sequence.Append(_hand.transform.DOScale(Vector3.one * .9f, 0.4f));
		sequence.Append(_halo.transform.DOScale(Vector3.one * 1f, 0.4f));
		sequence.Join(_halo.DOFade(0, 0.4f));
		sequence.Join(_hand.transform.DOScale(Vector3.one, 0.4f));
		sequence.SetLoops(-1);
    }
	
	
}
