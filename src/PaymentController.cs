/*
 * Drives one in-app coin purchase at a time. GotoPayment stores the SKU, starts the platform
 * purchase and shows a loading dialog. The success and failure handlers close the loader, compare
 * the returned message with the stored SKU case-insensitively, and use HasResult so coins are
 * granted at most once per attempt. Both handlers report analytics and broadcast the outcome, and
 * a "payment_retry" event repeats the purchase for the same SKU.
 */
using System;
using UnityEngine;

using Core.Event;

public class PaymentController : MonoSingleton<PaymentController> {
	private IAP.SkuInfo currentSkuInfo;
	
	protected override void Awake() {
		base.Awake();

		// The listener is added in Awake and removed in OnDestroy, so a destroyed controller
		// receives no retries.
		Reg.EventBus.AddEventListener("payment_retry", OnPaymentRetry);
	}

	protected override void OnDestroy() {
		Reg.EventBus.RemoveEventListener("payment_retry", OnPaymentRetry);

		base.OnDestroy();
	}

	public void GotoPayment(IAP.SkuInfo info) {
		this.currentSkuInfo = info;
		DoPaymentAction();
	}

	private void DoPaymentAction() {
		// Cleared before every attempt, including retries, so the next matching success can grant
		// coins again.
		currentSkuInfo.HasResult = false;
		Reg.PlatformAPI.BuyCoin(currentSkuInfo.Sku);
		LoadingDialog.StartLoading();
	}
	
	private void PaymentSuccess(string msg) {
		LoadingDialog.EndLoading();

		if (!currentSkuInfo.HasResult && string.Equals(msg, currentSkuInfo.Sku, StringComparison.OrdinalIgnoreCase)) {
			currentSkuInfo.HasResult = true;

			// Only Price-type SKUs add coins, by the SKU's Amount; other types only report and
			// broadcast.
			switch (currentSkuInfo.Type) {
			case IAP.SkuType.Price:
				CurrencyManager.Add(currentSkuInfo.Amount);
				break;
			}
		}

		// Reported and broadcast even when the message did not match or a result was already
		// recorded.
		Reg.PlatformAPI.ReportEvent("pay", "success", msg);

		Reg.EventBus.DispatchEvent("payment_succeed", msg);
	}
	
	private void PaymentFailure(string msg) {
		LoadingDialog.EndLoading();
		
		if (!currentSkuInfo.HasResult && string.Equals(msg, currentSkuInfo.Sku, StringComparison.OrdinalIgnoreCase)) {
			currentSkuInfo.HasResult = true;
		}

        Reg.PlatformAPI.ReportEvent("pay", "fail", msg);

		Reg.EventBus.DispatchEvent("payment_failed", msg);

		DialogManager.ShowDialog(DialogType.PaymentFailedDialog, new DialogContext(null), DialogShowOption.STACK);
	}

	private void OnPaymentRetry(AppEvent data) {
		DoPaymentAction();
	}
}
