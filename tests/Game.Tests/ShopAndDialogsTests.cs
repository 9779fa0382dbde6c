/*
 * Exercises the shop, coin and reward dialogs, settings, pause, rate-us, gift code, feedback and
 * how-to-play screens by tapping through the running game. It then checks the managers behind them
 * directly: ConfigManager against a platform whose remote config is set by hand, GiftCodeManager
 * and PaymentController fed callback messages through SendMessage, and the rate-us levels. Private
 * state is read or forced by reflection, e.g. a spin's target or a reward timer, so the outcome is
 * fixed before the waiting starts. Tests that begin with StartAt get their own data folder and
 * start with 100 coins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Core.Event;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, free coins, lucky spin, settings, pause, rate us, gift code, feedback and how-to-play
/// dialogs run through the game as play/ starts it; then the rules they rest on: ConfigManager,
/// GiftCodeManager's reply codes, PaymentController's answers and the rate-us rule.
/// </summary>
public class ShopAndDialogsTests
{
	/// <summary>
	/// Reads a private instance field by name through reflection; a misspelled name makes GetField
	/// return null, and the call then throws NullReferenceException.
	/// </summary>
	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void ShopListsSixPacksAndARefusedPurchaseCanBeRetried()
	{
		GameHarness.StartAt(12);
		GameHarness.Do("tap Play", "wait 3", "tap addCoinsButton", "wait 1");
		string shop = GameHarness.Show();
		foreach (string price in new[] { "$0.99", "$2.99", "$4.99", "$9.99", "$19.99", "$49.99" })
		{
			Assert.Contains("\"" + price + "\"", shop);
		}
		Assert.Contains("\"18000\"", shop);
		// The packs by price, each with its coins, the larger ones with their extra.
		Assert.Contains(string.Join("\n    ", "[buyButton \"$0.99\"]", "\"240\"", "[buyButton \"$2.99\"]", "\"720\"",
			"[buyButton \"$4.99\"]", "\"1320\"", "\"10% EXTRA\"", "[buyButton \"$9.99\"]", "\"2880\"", "\"20% EXTRA\"",
			"[buyButton \"$19.99\"]", "\"6240\"", "\"30% EXTRA\"", "[buyButton \"$49.99\"]", "\"18000\"", "\"50% EXTRA\""), shop);

		// The store answers this purchase as not paid, so the failure dialog opens and no coins
		// are added.
		string buy = GameHarness.Do("tap $0.99", "wait 1");
		Assert.Contains("store: buy coin_1 -> not paid", buy);
		Assert.StartsWith("dialogs: PaymentFailedDialog", GameHarness.Dialogs());
		// Retry asks the store again for the same item, coin_1.
		Assert.Contains("store: buy coin_1 -> not paid", GameHarness.Do("tap retryButton", "wait 1"));
		GameHarness.Do("tap closeButton", "wait 1");
		Assert.Equal("dialogs: ShopDialog(Clone)", GameHarness.Dialogs());
		Assert.Equal(100, CurrencyManager.CurrencyAmount);

		// A retry buys the item that failed: the remove-ads item, not the last pack.
		Assert.Contains("store: buy no_ads -> not paid", GameHarness.Do("tap removeAdButton", "wait 1"));
		Assert.Contains("store: buy no_ads -> not paid", GameHarness.Do("tap retryButton", "wait 1", "tap closeButton", "wait 1"));
		// The watch button pays 60 coins: 100 becomes 160.
		Assert.Contains("ad 6 finished", GameHarness.Do("tap watchButton", "wait 5"));
		Assert.Equal(160, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void AWatchedVideoPaysTheClaimedCoinsEvenWhenLeftByTheBackKey()
	{
		GameHarness.StartAt(12);
		GameHarness.Do("tap Play", "wait 3", "tap freeCoinsButton", "wait 1");
		Assert.Equal("dialogs: FreeCoinsDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("tap affirmButton", "wait 5");
		Assert.Equal("dialogs: FreeCoinsClamDialog(Clone)", GameHarness.Dialogs());
		// The reward is read from the "+N" label of the claim dialog; it must lie between 50 and
		// 62.
		int reward = int.Parse(Regex.Match(GameHarness.Show(), "\"\\+(\\d+)\"").Groups[1].Value);
		Assert.InRange(reward, 50, 62);
		GameHarness.Do("tap clamButton", "wait 3");
		Assert.Equal(100 + reward, CurrencyManager.CurrencyAmount);

		// The reminder shows once: the second tap plays the video at once.
		GameHarness.Do("tap freeCoinsButton", "wait 5");
		Assert.Equal("dialogs: FreeCoinsClamDialog(Clone)", GameHarness.Dialogs());
		// This second reward is taken from FreeCoinRewardUtil itself, before the back key closes
		// the claim dialog.
		int second = FreeCoinRewardUtil.Instance.GetRewardNum();
		// Leaving by the back key must still pay: the total is 100 plus both rewards.
		GameHarness.Do("back", "wait 3");
		Assert.Equal(100 + reward + second, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void FreeCoinRewardCountDecaysByWholeIntervalsOnceTheFreeVideoHasLoaded()
	{
		GameHarness.StartAt(12);
		GameHarness.Do("tap Play", "wait 3");
		FreeCoinRewardUtil util = FreeCoinRewardUtil.Instance;
		var fields = BindingFlags.NonPublic | BindingFlags.Instance;
		// The countdown is already running once the level is open; the forced timer below depends
		// on that.
		Assert.True((bool)typeof(FreeCoinRewardUtil).GetField("isCountingDown", fields).GetValue(util));
		typeof(FreeCoinRewardUtil).GetProperty("Count").SetValue(util, 3);
		// Count 3 with the video loaded 130 seconds back: after a second of waiting the count is
		// 1, so two whole intervals are taken off and the time left over adds nothing.
		typeof(FreeCoinRewardUtil).GetField("loadedTime", fields).SetValue(util, DateTime.Now.AddSeconds(-130));
		GameHarness.Do("wait 1");
		Assert.Equal(1, util.Count);
	}

	[Fact]
	public void AHintWinStillLeadsToTheSecondSpinAndOut()
	{
		GameHarness.StartAt(12);
		GameHarness.Do("tap Play", "wait 3");
		DialogManager.ShowDialog(DialogType.SpinRewardDialog, new SpinRewardDialogContext("level_clear"));
		var spin = UnityEngine.Object.FindObjectOfType<SpinRewardDialog>();
		// itemValues is the wheel's list of prizes; the index of its Hint prize is written into
		// spinTargetIndex, so the first spin lands on a hint.
		var values = (List<SpinRewardItemValue>)Field(spin, "itemValues");
		int hint = values.FindIndex(v => v.itemType == SpinRewardItemType.Hint);
		typeof(SpinRewardDialog).GetField("spinTargetIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(spin, hint);
		int hints = CurrencyManager.GetFreeHintCount();
		// Twelve seconds let the spin finish and pay: one more free hint.
		GameHarness.Do("wait 12");
		Assert.Equal(hints + 1, CurrencyManager.GetFreeHintCount());
		GameHarness.Do("tap claimBtn", "wait 1");
		Assert.Contains("[spinButton]", GameHarness.Show());

		// The second spin plays an ad first; 16 seconds cover both the ad and the spin.
		Assert.Contains("ad 1 finished", GameHarness.Do("tap spinButton", "wait 16"));
		GameHarness.Do("tap spinOK", "tap claimBtn", "wait 3");
		Assert.DoesNotContain("SpinRewardDialog", GameHarness.Dialogs());

		// One who wants no second ad leaves after the free spin by the close button.
		DialogManager.ShowDialog(DialogType.SpinRewardDialog, new SpinRewardDialogContext("level_clear"));
		// The second time, the close button after the claim leaves without the ad-backed spin.
		GameHarness.Do("wait 12", "tap claimBtn", "wait 1", "tap closeButton", "wait 1");
		Assert.DoesNotContain("SpinRewardDialog", GameHarness.Dialogs());
	}

	[Fact]
	public void SettingsSwitchesPersistAcrossARestartAndItsButtonsAct()
	{
		GameHarness.StartAt(1);
		GameHarness.Do("tap Settings", "wait 1");
		// Each switch is tapped once, turning music, sound, haptics and notifications off; share
		// and contact print their actions.
		string taps = GameHarness.Do("tap musicButton", "tap soundButton", "tap hapticButton", "tap notificationButton", "tap shareButton", "tap contactButton");
		Assert.Contains("notifications off", taps);
		Assert.Contains("share: app shared", taps);
		Assert.Contains("contact: feedback mail opened", taps);
		// Quits, then restarts on the same data folder: the switches must come back from what was
		// saved.
		GameHarness.Do("quit");

		GameHarness.Restart();
		GameHarness.Do("tap Settings", "wait 1");
		string shown = GameHarness.Show();
		Assert.Contains("Music: off", shown);
		Assert.Contains("Sound: off", shown);
		Assert.Contains("Haptic: off", shown);
		Assert.Contains("Notification: off", shown);

		GameHarness.Do("tap giftCodeButton", "wait 1");
		Assert.StartsWith("dialogs: GiftCodeDialog", GameHarness.Dialogs());
		GameHarness.Do("tap closeBtn", "wait 2");
		GameHarness.Do("tap howToPlayButton", "wait 1");
		Assert.Equal("dialogs: HowToPlayDialog(Clone)", GameHarness.Dialogs());

		// Haptic off: neither a wrong tap on a find picture nor an illegal word vibrates.
		GameHarness.Do("tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap Play", "wait 5", "tap skipButton", "wait 2");
		Assert.DoesNotContain("[vibrate]", GameHarness.Do("click Level_101(Clone) 0 0"));
		// Moves the save to level 3 so that the restarted game opens a word level, where RDE is
		// not the answer RED.
		PlayerPrefs.SetInt("usr_cur_level", 3);
		PlayerPrefs.SetInt("usr_max_passed_level", 2);
		PlayerPrefs.Save();
		GameHarness.Restart();
		LevelWonTests.OpenLevel();
		Assert.DoesNotContain("haptic", LevelWonTests.TypeWord("RDE"));
	}

	[Fact]
	public void PauseSwitchesSoundResumesAndGoesHome()
	{
		GameHarness.StartAt(12);
		// The pause dialog's music switch changes GameOptions.Instance.IsBgMusicOn.
		GameHarness.Do("tap Play", "wait 3", "tap pauseButton", "wait 1", "tap musicButton", "tap audioButton");
		Assert.Contains("Music: off", GameHarness.Show());
		Assert.Contains("Sound: off", GameHarness.Show());
		Assert.False(GameOptions.Instance.IsBgMusicOn);
		GameHarness.Do("tap continueButton", "wait 1");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		// The level list opens from pause; after it is closed, pausing again and tapping home
		// leads to the Home scene.
		GameHarness.Do("tap pauseButton", "wait 1", "tap levelListButton", "wait 3");
		Assert.Equal("dialogs: LevelListDialog(Clone)", GameHarness.Dialogs());
		GameHarness.Do("tap closeButton", "wait 3", "tap pauseButton", "wait 1", "tap homeButton", "wait 3");
		Assert.StartsWith("scene: Home", GameHarness.Show());
	}

	[Fact]
	public void FiveStarsGoToTheStoreFewerToFeedback()
	{
		GameHarness.StartAt(1);
		// Three stars lead to the feedback mail on submit; five stars ask about the store and open
		// its page.
		GameHarness.Do("tap Settings", "wait 1", "tap rateUsButton", "wait 1", "tap star3", "wait 1");
		Assert.Contains("contact: feedback mail opened", GameHarness.Do("tap SubmitButton", "wait 1"));
		GameHarness.Do("tap rateUsButton", "wait 1", "tap star5", "wait 1");
		Assert.Contains("Rate 5 Stars in Google Play?", GameHarness.Show());
		Assert.Contains("rate: store page opened", GameHarness.Do("tap submitButton", "wait 1"));
		// Submitting five stars records the rating, so level 22, a rate-us level, no longer asks.
		Assert.False(UserStrategy.IsShowRateUs(22));
	}

	[Fact]
	public void GiftCodesGoodUsedExpiredUnknownAndEmpty()
	{
		GameHarness.StartAt(1);
		GameHarness.Do("tap Settings", "wait 1", "tap giftCodeButton", "wait 1");
		// The check button with an empty field only shows a toast.
		Assert.Contains("toast: Please enter correct gift code.", GameHarness.Do("tap checkBtn", "wait 1"));
		// WELCOME100 pays 100 coins, so 100 becomes 200 once the reply has arrived within 5
		// seconds.
		GameHarness.Do("type codeInputField WELCOME100", "tap checkBtn", "wait 5");
		Assert.Equal(200, CurrencyManager.CurrencyAmount);
		GameHarness.Do("tap giftCodeButton", "wait 1");
		// The lower-case welcome100 is answered as the same code, which is already used.
		Assert.Contains("toast: This gift code has already been used.", GameHarness.Do("type codeInputField welcome100", "tap checkBtn", "wait 2"));
		Assert.Contains("toast: This gift code has expired.", GameHarness.Do("type codeInputField OLDGIFT", "tap checkBtn", "wait 2"));
		Assert.Contains("toast: Invalid gift code.", GameHarness.Do("type codeInputField NOPE", "tap checkBtn", "wait 2"));
		Assert.Equal(200, CurrencyManager.CurrencyAmount);

		// The server remembers a used code on a later launch.
		GameHarness.Do("quit");
		GameHarness.Restart();
		GameHarness.Do("tap Settings", "wait 1", "tap giftCodeButton", "wait 1");
		Assert.Contains("toast: This gift code has already been used.", GameHarness.Do("type codeInputField WELCOME100", "tap checkBtn", "wait 2"));
	}

	[Fact]
	public void LikeDislikeAndTheFormsKeepNameAndEmail()
	{
		GameHarness.StartAt(12);
		GameHarness.Do("tap Play", "wait 3", "tap feedbackButton", "wait 1");
		Assert.Contains("feedback / 112 / like", GameHarness.Do("tap likeButton", "wait 2"));
		GameHarness.Do("tap feedbackButton", "wait 1", "tap dislikeButton", "wait 1", "type nameInputField Ann", "type wordInputField Too hard");
		Assert.Contains("edit / 112 / Ann__Too hard", GameHarness.Do("tap submitButton", "wait 2"));
		GameHarness.Do("tap dislikeButton", "wait 1");
		Assert.Contains("{nameInputField: \"Ann\"}", GameHarness.Show());
		GameHarness.Do("tap closeButton", "wait 1", "tap closeButton", "wait 1", "tap addCoinsButton", "wait 1", "tap newIdeaButton", "wait 1");
		GameHarness.Do("type nameInputField a@b.c", "type wordInputField More levels");
		Assert.Contains("idea_edit / 12 / a@b.c__More levels", GameHarness.Do("tap submitButton", "wait 2"));
		GameHarness.Do("tap newIdeaButton", "wait 1");
		Assert.Contains("{nameInputField: \"a@b.c\"}", GameHarness.Show());
	}

	[Fact]
	public void HowToPlayPagesAnimateAndStopWhenClosed()
	{
		GameHarness.StartAt(12);
		GameHarness.Do("tap Play", "wait 3", "tap howToPlayButton", "wait 1");
		var dialog = UnityEngine.Object.FindObjectOfType<HowToPlayDialog>();
		Assert.Contains("[page1]\n    (HowToPlay/letter1)", GameHarness.Show());
		GameHarness.Do("tap page2", "wait 2");
		Assert.True(((Tween)Field(dialog, "tweenerTwo")).active);
		GameHarness.Do("tap page3", "wait 2");
		Assert.Contains("(HowToPlay/writeLetter1)", GameHarness.Show());
		var third = (Tween)Field(dialog, "tweenerThree");
		Assert.True(third.active);
		Assert.False(((Tween)Field(dialog, "tweenerTwo")).active);
		GameHarness.Do("tap closeButton", "wait 2");
		Assert.Equal("dialogs: -", GameHarness.Dialogs());
		Assert.False(third.active);
	}

	/// <summary>
	/// A platform whose remote config is the given JSON.
	/// </summary>
	class ConfigAPI : DefaultAPI, IPlatformAPI
	{
		/// <summary>
		/// Config starts null, and a null config gives the same defaults as one that is not JSON.
		/// </summary>
		public string Config;

		/// <summary>
		/// The new modifier hides DefaultAPI's method, and because ConfigAPI lists IPlatformAPI
		/// again, calls through the interface reach this one.
		/// </summary>
		public new string GetConfigString(bool isForce)
		{
			return Config;
		}
	}

	[Fact]
	public void ConfigManagerFallsBackToDefaultsAndReadsTheServerValues()
	{
		var api = new ConfigAPI();
		Reg.PlatformAPI = api;
		// The positions follow ConfigValues: init 150, hint 60, bomb 60, interval enabled 1,
		// interval 60, level clear 100, chapter clear 20, free coins 50, IAP check 1.
		Assert.Equal(new[] { 150, 60, 60, 1, 60, 100, 20, 50, 1 }, ConfigValues());

		api.Config = "not json";
		Assert.Equal(new[] { 150, 60, 60, 1, 60, 100, 20, 50, 1 }, ConfigValues());

		api.Config = "{\"coin\":{\"init\":200,\"hint\":40,\"level_clear\":5,\"chapter_clear\":9,\"free_coin\":30},\"interstial\":{\"interval_enable\":0,\"interval\":90},\"verify_iap\":0}";
		// Keys given in the JSON override the defaults one by one: bomb is absent and stays 60,
		// while the others take the server's numbers, e.g. init 200 and interval 90.
		Assert.Equal(new[] { 200, 40, 60, 0, 90, 5, 9, 30, 0 }, ConfigValues());
	}

	/// <summary>
	/// Reads the nine ConfigManager values in a fixed order, so the expected arrays above can be
	/// compared position by position.
	/// </summary>
	static int[] ConfigValues()
	{
		return new[]
		{
			ConfigManager.GetInitCoinCount(), ConfigManager.GetHintCoinCount(), ConfigManager.GetBombCostCount(),
			ConfigManager.GetInterstialIntervalEnable(), ConfigManager.GetInterstialInterval(), ConfigManager.GetLevelClearCoinCount(),
			ConfigManager.GetChapterClearCoinCount(), ConfigManager.GetFreeCoinsCount(), ConfigManager.GetVerifyIAPEnabled(),
		};
	}

	[Fact]
	public void GiftCodeManagerMapsEachReplyCodeAndPaysOnlyOk()
	{
		GameHarness.StartAt(1);
		var replies = new List<GiftCodeResponse>();
		// Each reply is collected from the event bus; the last one, code 0 without data, must
		// still map to Ok, with 0 diamonds.
		EventListener listener = e => replies.Add(e.GetValue<GiftCodeResponse>());
		Reg.EventBus.AddEventListener("gift_code_completed", listener);
		var manager = GameObject.Find("GiftCodeManager");
		foreach (int code in new[] { 0, 101, 201, 301, 302, 303, 999 })
		{
			// Code 0 carries a payload of 30 diamonds; every other code carries only a message, m
			// followed by the code.
			manager.SendMessage("OnGiftCodeVerificationCallback", code == 0 ? "{\"code\":0,\"data\":{\"params\":{\"diamond\":30}}}" : "{\"code\":" + code + ",\"msg\":\"m" + code + "\"}");
		}
		manager.SendMessage("OnGiftCodeVerificationCallback", "{\"code\":0}");
		// The wait lets the replies be handled before the listener is removed.
		GameHarness.Do("wait 3");
		Reg.EventBus.RemoveEventListener("gift_code_completed", listener);

		// Mapping as checked: 0 Ok, 101 NoCode, 201 and 303 Invalid, 301 Failed, 302 Expired, 999
		// Unknown.
		Assert.Equal(new[]
		{
			GiftCodeResponse.Status.Ok, GiftCodeResponse.Status.NoCode, GiftCodeResponse.Status.Invalid, GiftCodeResponse.Status.Failed,
			GiftCodeResponse.Status.Expired, GiftCodeResponse.Status.Invalid, GiftCodeResponse.Status.Unknown, GiftCodeResponse.Status.Ok,
		}, replies.Select(r => r.status));
		Assert.Equal(30, replies[0].diamond);
		Assert.Equal("m999", replies[6].message);
		Assert.Equal(0, replies[7].diamond);
		// Only the two Ok replies pay, 30 and 0: 100 + 30 = 130.
		Assert.Equal(130, CurrencyManager.CurrencyAmount);
	}

	[Fact]
	public void PaymentControllerPaysOnlyAPaidAnswerOnce()
	{
		GameHarness.StartAt(1);
		var events = new List<string>();
		EventListener listener = e => events.Add(e.Type + ":" + e.GetValue<string>());
		Reg.EventBus.AddEventListener("payment_succeed", listener);
		Reg.EventBus.AddEventListener("payment_failed", listener);
		// Index 1 of the SKU list is coin_3, which pays 720 coins.
		var pack = IAP.SkuManager.GetAllSkuInfos()[1];

		// The store refuses the first purchase: no coins, the failure dialog, and a payment_failed
		// event.
		PaymentController.Instance.GotoPayment(pack);
		GameHarness.Do("wait 1");
		Assert.Equal(100, CurrencyManager.CurrencyAmount);
		Assert.StartsWith("dialogs: PaymentFailedDialog", GameHarness.Dialogs());

		// From here on the store answers paid, so the retry pays 720: 100 + 720 = 820.
		Android.UnityPlayerActivity.AnswerPaid = true;
		Assert.Contains("store: buy coin_3 -> paid", GameHarness.Do("tap retryButton", "wait 1"));
		Assert.Equal(820, CurrencyManager.CurrencyAmount);
		// A repeated answer for the same purchase pays nothing more.
		GameObject.Find("PaymentController").SendMessage("PaymentSuccess", "coin_3");
		Assert.Equal(820, CurrencyManager.CurrencyAmount);
		Reg.EventBus.RemoveEventListener("payment_succeed", listener);
		Reg.EventBus.RemoveEventListener("payment_failed", listener);
		// The repeated PaymentSuccess still raises payment_succeed, but only the first one paid.
		Assert.Equal(new[] { "payment_failed:coin_3", "payment_succeed:coin_3", "payment_succeed:coin_3" }, events);
	}

	[Fact]
	public void RateUsIsAskedOnlyAtItsLevelsUntilRated()
	{
		GameHarness.StartAt(1);
		// Over levels 1 to 250, rate-us is asked only at 22, 51, 101 and 201.
		Assert.Equal(new[] { 22, 51, 101, 201 }, Enumerable.Range(1, 250).Where(UserStrategy.IsShowRateUs));
		UserStrategy.RecordRated();
		// After RecordRated and a restart, which reads the saved settings again, no level asks.
		GameHarness.Restart();
		Assert.DoesNotContain(Enumerable.Range(1, 250), UserStrategy.IsShowRateUs);
	}
}
