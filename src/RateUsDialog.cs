/*
 * A five-star rating prompt driven by two event-bus events: "update_rate_star" sets how many stars
 * are lit, and "where_or_not_first_click" acts on that count. Five stars closes this dialog and
 * opens the submit dialog with the same context. One to four stars reveals the no-thanks and
 * submit buttons and enlarges the view, and submit then opens the contact page. Listeners are
 * added in Initialize and removed in WillClose. Closing or submitting stores false under the
 * context's optional key.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Core.Event;

public class RateUsDialogContext : DialogContext
{

	public RateUsDialogContext(string key = null, string from = null) : base(from)
	{
		Key = key;
	}

	public string Key { get; private set; }
}

public class RateUsDialog : DialogBase<RateUsDialogContext>
{
	public GameObject[] imageStar;
	public GameObject noThanksButton;
	public GameObject SubmitButton;

	/// <summary>
	/// Zero means no star chosen yet; one to five are the lit-star counts the handlers act on.
	/// </summary>
	private int index = 0; //點擊第幾顆星星
	private string key;

	public override DialogType DialogType => DialogType.RateUsDialog;

	public override void Initialize(DialogContext context)
	{
		base.Initialize(context);

		key = dialogContext.Key;
		UpdateRateStars();
		Reg.EventBus.AddEventListener("update_rate_star", OnUpdateRateStar);
		Reg.EventBus.AddEventListener("where_or_not_first_click", FirstUpClick);
		Reg.PlatformAPI.ReportEvent("rateus", "show", string.Empty);

	}

	protected override void WillClose()
	{
		Reg.EventBus.RemoveEventListener("update_rate_star", OnUpdateRateStar);
		Reg.EventBus.RemoveEventListener("where_or_not_first_click", FirstUpClick);
		base.WillClose();
	}

	private void OnUpdateRateStar(AppEvent evt)
	{
		index = evt.GetValue<int>(); //取得點擊第幾顆星星
		UpdateRateStars();
		UserBehaviorUtil.TrackUserBehavior("rate_dialog", "rate" + index.ToString());
	}

	private void FirstUpClick(AppEvent evt)
	{
		if (index == 5)
		{
			// The same context object is passed on, so the submit dialog sees the same Key, now
			// marked as coming from "rateus".
			RateUsDialogContext tmpContext = dialogContext;
			tmpContext.SetFrom("rateus");
			SoundHelper.DialogAppear();
			CloseRateUsDialog();
			Reg.PlatformAPI.ReportEvent("rateus", "5", string.Empty);
			DialogManager.ShowDialog(DialogType.RateUsSubmitDialog, tmpContext);
		}
		else if (index < 5 && index > 0)
		{
			noThanksButton.SetActive(true);
			SubmitButton.SetActive(true);
			viewRectTransform.sizeDelta = new Vector2(960, 917);
		}
		UserBehaviorUtil.TrackUserBehavior("rate_dialog", "rate" + index.ToString());

	}

	private void CloseRateUsDialog()
	{
		Close();
		UserBehaviorUtil.TrackUserBehavior("rate_dialog", "close");
	}


	public void OnCloseClicked()
	{
		SoundHelper.Button();
		RecordKey();
		CloseRateUsDialog();
		Reg.PlatformAPI.ReportEvent("rateus", "close", string.Empty);
	}

	public void OnSubmitButtonClicked()
	{
		SoundHelper.Button();
		RecordKey();
		Close();
		Reg.PlatformAPI.ContactUs();
		Reg.PlatformAPI.ReportEvent("rateus", index.ToString(), string.Empty);
		UserBehaviorUtil.TrackUserBehavior("rate_dialog", "submit");
	}

	/// <summary>
	/// Lights stars 0 to index-1 and hides index to 4; for index 3, stars 0 to 2 show and 3 to 4
	/// hide. This needs at least five entries in imageStar.
	/// </summary>
	private void UpdateRateStars()
	{
		for (int i = 0; i < index; i++)
		{
			imageStar[i].SetActive(true);
		}

		for (int j = 4; j >= index; j--)
		{
			imageStar[j].SetActive(false);
		}
	}

	private void RecordKey()
	{
		// A null or empty key records nothing.
		if (!string.IsNullOrEmpty(key))
		{
			CPlayerPrefs.SetBool(key, false);
		}
	}
}
