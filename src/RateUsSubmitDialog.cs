/*
 * Second step of the rating flow, opened with the rating dialog's context. Submit stores false
 * under the context's key, closes, calls the platform's RateUs and records the user as rated.
 * Close only stores the key and closes. Each reports a "rateussubmit" event with "1" or "0".
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsSubmitDialog : DialogBase<RateUsDialogContext>
{
	[SerializeField]
	private Text descriptionText;

	private string key;

	public override DialogType DialogType => DialogType.RateUsSubmitDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		key = dialogContext.Key;

		descriptionText.text = "Rate 5 Stars in Google Play?";
	}

	public void OnSubmitButtonClicked()
	{
		SoundHelper.Button();
		RecordKey();
		Close();
		Reg.PlatformAPI.RateUs();
		UserStrategy.RecordRated();
		Reg.PlatformAPI.ReportEvent("rateussubmit", "1", string.Empty);
		UserBehaviorUtil.TrackUserBehavior("rate_dialog", "submit");
	}

	public void OnCloseClicked()
	{
		SoundHelper.Button();
		RecordKey();
		Close();
		Reg.PlatformAPI.ReportEvent("rateussubmit", "0", string.Empty);
		UserBehaviorUtil.TrackUserBehavior("rate_dialog", "close");
	}

	private void RecordKey()
	{
		if (!string.IsNullOrEmpty(key))
		{
			CPlayerPrefs.SetBool(key, false);
		}
	}
}
