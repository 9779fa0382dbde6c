/*
 * Wires its two buttons in Initialize and unhooks them in WillClose before the base close runs;
 * both buttons play the button sound and close the dialog, and only retry then dispatches its
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when a purchase fails: retry sends "payment_retry" (PaymentController buys again), close
/// only closes.
/// </summary>
public class PaymentFailedDialog : DialogBase<DialogContext>
{
	[SerializeField]
	private Button retryButton;

	[SerializeField]
	private Button closeButton;

	public override DialogType DialogType => DialogType.PaymentFailedDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		retryButton.onClick.AddListener(OnRetryClicked);
		closeButton.onClick.AddListener(OnCloseClicked);
	}

	protected override void WillClose()
	{
		// If the same dialog were initialized again without this, each button would hold two
		// listeners and one click would act twice.
		retryButton.onClick.RemoveAllListeners();
		closeButton.onClick.RemoveAllListeners();

		base.WillClose();
	}

	private void OnRetryClicked()
	{
		SoundHelper.Button();
		Close();
		Reg.EventBus.DispatchEvent("payment_retry");
	}

	private void OnCloseClicked()
	{
		SoundHelper.Button();
		Close();
	}
}
