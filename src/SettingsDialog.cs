/*
 * Settings panel that toggles background music, button sounds, haptics and notifications on
 * GameOptions.Instance and shows an on/off image pair for each. Other buttons open further dialogs
 * (gift code, quit, how to play, rate us) or platform actions (share, contact). Each toggle flips
 * its option, applies any side effect, then refreshes its images. OnHide deactivates the game
 * object, and OnRestore reactivates it and replays a fade and scale-in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialog : DialogBase<DialogContext>
{
	public override DialogType DialogType => DialogType.SettingsDialog;

	public override void Initialize(DialogContext context)
	{
		giftCodePanel.SetActive(true);
		// Only the height changes to 1490, and it is set ahead of base.Initialize.
		viewRectTransform.sizeDelta = new Vector2(viewRectTransform.sizeDelta.x, 1490f);
		base.Initialize(context);
		// Notification images are refreshed here and in their own click handler, not in
		// UpdateSwitcherState.
		openNotificationOnImage.SetActive(GameOptions.Instance.IsNotificationOn);
		closeNotificationOnImage.SetActive(!GameOptions.Instance.IsNotificationOn);
		ShowVersionName();
		UpdateSwitcherState();
		// This listener is removed in WillClose, after base.WillClose runs.
		giftCodeButton.onClick.AddListener(OnGiftCodeClick);
	}

	protected override void WillClose()
	{
		base.WillClose();
		giftCodeButton.onClick.RemoveAllListeners();
	}

	public override void OnOpen()
	{
		base.OnOpen();
		Reg.PlatformAPI.ReportEvent("settingDialog", "show", string.Empty);
	}

	public override void OnRestore()
	{
		gameObject.SetActive(true);
		canvasGroup.alpha = 0;
		// Starts invisible and squashed to 25% by 30%, fades in over 0.15 s, then scales to
		// originViewScaleValue over 0.5 s with an OutBack overshoot.
		viewRectTransform.localScale = new Vector3(0.25f, 0.3f, 1.0f);
		var restoreSequence = DOTween.Sequence();
		restoreSequence.Append(canvasGroup.DOFade(1, 0.15f));
		restoreSequence.Append(viewRectTransform.DOScale(originViewScaleValue, 0.5f).SetEase(Ease.OutBack));
		// base.OnRestore runs as soon as the sequence starts, not after it ends.
		base.OnRestore();
	}

	public override void OnHide()
	{
		gameObject.SetActive(false);
		base.OnHide();
	}

	public void OnCloseClicked()
	{
		Close();
		SoundHelper.Button();
		Reg.PlatformAPI.ReportEvent("settingDialog", "close", string.Empty);

		UserBehaviorUtil.TrackUserBehavior("setting", "close");
	}
	/// <summary>
	/// Opens the gift code dialog without closing settings and without a context.
	/// </summary>
	public void OnGiftCodeClick()
	{
		SoundHelper.Button();
		DialogManager.ShowDialog(DialogType.GiftCodeDialog);
	}

	public void OnQuitClicked()
	{
		// Settings closes without animation before the quit dialog opens with from set to
		// "settings".
		CloseImmediate();
		Reg.PlatformAPI.ReportEvent("settingDialog", "quit", string.Empty);
		DialogContext context = new DialogContext("settings");
		DialogManager.ShowDialog(DialogType.QuitGameDialog, context);

		UserBehaviorUtil.TrackUserBehavior("setting", "quit");
	}

	public void OnHowToPlayClicked()
	{
		// Unlike rate us and gift code, how to play closes settings first.
		Close();
		Reg.PlatformAPI.ReportEvent("settingDialog", "howplay", string.Empty);
		SoundHelper.DialogAppear();
		DialogManager.ShowDialog(DialogType.HowToPlayDialog, new DialogContext("settings"));
	}

	public void OnRatingUsClicked()
	{
		Reg.PlatformAPI.ReportEvent("settingDialog", "rateus", string.Empty);
		SoundHelper.DialogAppear();
		// No key is given, so RecordKey in the rating dialogs stores nothing for this entry point.
		var context = new RateUsDialogContext(from: "settings");
		DialogManager.ShowDialog(DialogType.RateUsDialog, context);

		UserBehaviorUtil.TrackUserBehavior("setting", "rate_us");
	}

	public void OnBgMusicSwitcherClicked()
	{
		// Music starts or stops here so playback follows the new flag at once, not only on the
		// next launch of the track.
		if (GameOptions.Instance.IsBgMusicOn)
		{
			GameOptions.Instance.IsBgMusicOn = false;
			SoundHelper.StopBackground();

			UserBehaviorUtil.TrackUserBehavior("setting", "music_off");
		}
		else
		{
			GameOptions.Instance.IsBgMusicOn = true;
			SoundHelper.StartBackground();

			UserBehaviorUtil.TrackUserBehavior("setting", "music_on");
		}

		SoundHelper.Button();
		UpdateSwitcherState();
	}

	/// <summary>
	/// Only the flag changes here; no sound is started or stopped.
	/// </summary>
	public void OnBtnSoundSwitcherClicked()
	{
		if (GameOptions.Instance.IsBtnSoundOn)
		{
			GameOptions.Instance.IsBtnSoundOn = false;

			UserBehaviorUtil.TrackUserBehavior("setting", "sound_off");
		}
		else
		{
			GameOptions.Instance.IsBtnSoundOn = true;

			UserBehaviorUtil.TrackUserBehavior("setting", "sound_on");
		}

		UpdateSwitcherState();
		SoundHelper.Button();
	}

	public void OnHapticOnClicked()
	{
		if (GameOptions.Instance.IsHapticOn)
		{
			GameOptions.Instance.IsHapticOn = false;

			UserBehaviorUtil.TrackUserBehavior("setting", "is_haptic_off");
		}
		else
		{
			GameOptions.Instance.IsHapticOn = true;

			UserBehaviorUtil.TrackUserBehavior("setting", "is_haptic_on");
		}
		UpdateSwitcherState();
		SoundHelper.Button();
	}

	/// <summary>
	/// For each of the three options exactly one image of the pair is active, matching the current
	/// GameOptions value.
	/// </summary>
	private void UpdateSwitcherState()
	{
		openedBgMusicImage.SetActive(GameOptions.Instance.IsBgMusicOn);
		closedBgMusicImage.SetActive(!GameOptions.Instance.IsBgMusicOn);

		openedButtonSoundImage.SetActive(GameOptions.Instance.IsBtnSoundOn);
		closedButtonSoundImage.SetActive(!GameOptions.Instance.IsBtnSoundOn);

		openIsHapticOnImage.SetActive(GameOptions.Instance.IsHapticOn);
		closeIsHapticOnImage.SetActive(!GameOptions.Instance.IsHapticOn);
	}

	public void OnShareButtonClicked()
	{
		Reg.PlatformAPI.ShareApp();

		UserBehaviorUtil.TrackUserBehavior("setting", "share");
		SoundHelper.DialogAppear();
	}

	public void OnFeedbackButtonClicked()
	{
		Reg.PlatformAPI.ContactUs();

		UserBehaviorUtil.TrackUserBehavior("setting", "contact");
		SoundHelper.DialogAppear();
	}

	public void OnNotificationOnButtonClicked()
	{
		// Unlike the other toggles, this one is not tracked and refreshes its own image pair.
		GameOptions.Instance.IsNotificationOn = !GameOptions.Instance.IsNotificationOn;
		openNotificationOnImage.SetActive(GameOptions.Instance.IsNotificationOn);
		closeNotificationOnImage.SetActive(!GameOptions.Instance.IsNotificationOn);
		SoundHelper.Button();
	}

	private void OnGiftCodeClicked()
	{
		Reg.PlatformAPI.ReportEvent("settingDialog", "giftcode", string.Empty);
		SoundHelper.DialogAppear();
		DialogManager.ShowDialog(DialogType.GiftCodeDialog, new DialogContext("settings"));

		UserBehaviorUtil.TrackUserBehavior("setting", "gift_code");
		FirebaseAnalyticsUtil.recordUserBehavior("Setting_giftcode");
	}
	public void ShowVersionName()
	{
		// For a platform version name of "1.2.3" the label reads "Version 1.2.3".
		VersionNameText.text = string.Format("Version {0}", Reg.PlatformAPI.GetVersionName());
	}

	[SerializeField]
	private GameObject openedBgMusicImage;
	[SerializeField]
	private GameObject closedBgMusicImage;
	[SerializeField]
	private GameObject openedButtonSoundImage;
	[SerializeField]
	private GameObject closedButtonSoundImage;
	[SerializeField]
	private GameObject openNotificationOnImage;
	[SerializeField]
	private GameObject closeNotificationOnImage;
	[SerializeField]
	private GameObject openIsHapticOnImage;
	[SerializeField]
	private GameObject closeIsHapticOnImage;
	[SerializeField]
	private Text VersionNameText;
	[SerializeField]
	private GameObject giftCodePanel;
	[SerializeField]
	private Button giftCodeButton;
}
