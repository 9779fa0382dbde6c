// Stand-in for the game's Java activity class UnityPlayerActivity: the store, gift codes, sharing, toasts, haptics and the level records.
using System;
using System.Collections.Generic;

namespace Android
{
	public static class UnityPlayerActivity
	{
		/// <summary>
		/// Only a test sets this: buyCoins then answers paid (PaymentSuccess) instead of unpaid.
		/// </summary>
		public static bool AnswerPaid;

		/// <summary>
		/// Only a test sets this (directly, or by a paid purchase of "no_ads").
		/// </summary>
		public static bool RemoveAdsUnlocked;

		private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
		{
			{ "coin_1", "$0.99" },
			{ "coin_3", "$2.99" },
			{ "coin_5", "$4.99" },
			{ "coin_10", "$9.99" },
			{ "coin_20", "$19.99" },
			{ "coin_50", "$49.99" },
			{ "no_ads", "$2.99" },
		};

		static UnityPlayerActivity()
		{
			PhoneSide.OnReset(() =>
			{
				AnswerPaid = false;
				RemoveAdsUnlocked = false;
			});
		}

		// store

		public static bool getRemoveAdsUnlocked()
		{
			return RemoveAdsUnlocked;
		}

		public static bool isNoAdsPriceSku(string sku)
		{
			return false;
		}

		public static string getSkuPrice(string sku)
		{
			string price;
			return sku != null && prices.TryGetValue(sku, out price) ? price : string.Empty;
		}

		public static void buyCoins(string sku)
		{
			bool paid = AnswerPaid;
			PhoneSide.Print(string.Format("store: buy {0} -> {1}", sku, paid ? "paid" : "not paid"));
			if (paid && string.Equals(sku, "no_ads", StringComparison.OrdinalIgnoreCase))
			{
				RemoveAdsUnlocked = true;
			}
			PhoneSide.After(0.5f, () => PhoneSide.Send("PaymentController", paid ? "PaymentSuccess" : "PaymentFailure", sku));
		}

		// gift codes

		public static void verifyGiftCode(string code)
		{
			string reply = GiftCodes.Check(code);
			PhoneSide.Print(string.Format("gift code: {0} -> {1}", code, reply));
			PhoneSide.After(0.5f, () => PhoneSide.Send("GiftCodeManager", "OnGiftCodeVerificationCallback", reply));
		}

		// app

		public static void sendFeedback()
		{
			PhoneSide.Print("contact: feedback mail opened");
		}

		public static void shareApp()
		{
			PhoneSide.Print("share: app shared");
		}

		public static void rateUs()
		{
			PhoneSide.Print("rate: store page opened");
		}

		public static string getAppName()
		{
			return "Word Story";
		}

		public static string getVersionName()
		{
			return "1.0";
		}

		public static void showToast(string msg)
		{
			PhoneSide.Print("toast: " + msg);
		}

		public static void performHapticFeedback()
		{
			PhoneSide.Print("haptic");
		}

		public static void logEvent(string name)
		{
			PhoneSide.Print("fb event: " + name);
		}

		public static bool isUserBehaviorLogEnable()
		{
			return false;
		}

		// how the app was opened: by the launcher, never by a notification

		public static bool isHintVideoNotify()
		{
			return false;
		}

		public static bool isGamePlayNotify()
		{
			return false;
		}

		public static bool isLoginRewardNotify()
		{
			return false;
		}

		public static bool isChallengeNotify()
		{
			return false;
		}

		public static bool isPlayAgainNotify()
		{
			return false;
		}

		public static bool isUnlockNextChapterNotify()
		{
			return false;
		}

		public static int getLevelFromGamePlayNotify()
		{
			return 0;
		}

		// level records

		public static void recordMaxLevelCount(int count)
		{
			PhoneSide.Print("record max level count: " + count);
		}

		public static void recordPassedLevelInfos(string info)
		{
			PhoneSide.Print("record passed levels: " + info);
		}

		public static void recordNone3StarPassedLevel(int level)
		{
			PhoneSide.Print("record passed level without 3 stars: " + level);
		}

		public static void recordMaxPassedLevel(int level)
		{
			PhoneSide.Print("record max passed level: " + level);
		}

		public static void resetCurLevelRetryTimes()
		{
			PhoneSide.Print("record level retries reset");
		}

		public static void recordCurLevelFailureTimes(int level)
		{
			PhoneSide.Print("record level failure: " + level);
		}
	}
}
