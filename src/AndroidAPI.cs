/*
 * Implements IPlatformAPI on Android by forwarding each request to static Java methods through
 * AndroidJavaClass handles. Initialize must run first to look up the five Java classes. Every
 * other method checks its handle for null, so before Initialize, or after a failed lookup, calls
 * do nothing and queries return a fixed fallback. The activity handle carries purchases, sharing,
 * launch-notification flags and level records; the other handles carry analytics, logging and
 * notification settings.
 */
using System;
using UnityEngine;

public class AndroidAPI : IPlatformAPI
{
	/// <summary>
	/// Handles to Java classes, each set once by Initialize; a null handle turns every method that
	/// uses it into a no-op.
	/// </summary>
	private AndroidJavaClass activityClass;
	private AndroidJavaClass analyticsHelperClass;
	private AndroidJavaClass firebaseAnalyticsHelperClass;
	private AndroidJavaClass adBridgeClass;
	private AndroidJavaClass userNotificationManagerClass;
	public AndroidAPI ()
	{
	}

	/// <summary>
	/// The five lookups run in order inside one try. A failure leaves that handle and every later
	/// one null, while the earlier ones stay usable; for example, if the ad bridge lookup throws,
	/// the activity and both analytics handles still work, but PrintLog and the notification
	/// methods do nothing.
	/// </summary>
	public void Initialize()
	{
		try
		{
			activityClass = new AndroidJavaClass ("com.game.puzzle.escape.island.story.UnityPlayerActivity");
			analyticsHelperClass = new AndroidJavaClass("com.game.puzzle.escape.island.story.analytics.AnalyticsHelper");
			firebaseAnalyticsHelperClass = new AndroidJavaClass ("com.game.puzzle.escape.island.story.analytics.FirebaseAnalyticsHelper");
			adBridgeClass = new AndroidJavaClass ("com.game.puzzle.escape.island.story.adbridge.UnityAdBridge");
			userNotificationManagerClass = new AndroidJavaClass ("com.game.puzzle.escape.island.story.notification.UserNotificationManager");
		}
		catch(Exception)
		{
			// The exception itself is dropped; only this fixed message is logged.
			Debug.Log ("API initialize failed!");
		}
	}

	public void ReportEvent(string category, string action, string label)
	{
		if(analyticsHelperClass != null)
		{
			// Arguments are passed by position, so their order must match the Java method's
			// parameters.
			analyticsHelperClass.CallStatic ("sendEvents", category, action, label);
		}
	}

	public void ReportRealTimeEvent(string category, string action, string label)
	{
		if(analyticsHelperClass != null)
		{
			analyticsHelperClass.CallStatic ("sendRealTimeEvents", category, action, label);
		}
	}

	public bool IsAdFreeUser()
	{
		// Short-circuits: without the activity handle the user counts as not ad-free and no Java
		// call is made.
		return activityClass != null && activityClass.CallStatic<bool>("getRemoveAdsUnlocked");
	}

	public bool IsNoAdsPriceSku(string sku)
	{
		return activityClass != null && activityClass.CallStatic<bool> ("isNoAdsPriceSku", sku);
	}

	/// <summary>
	/// Returns null when the activity handle is missing, so callers must handle a missing price.
	/// </summary>
	public string GetSkuPrice(string sku)
	{
		if (activityClass != null)
		{
			return activityClass.CallStatic<string> ("getSkuPrice", sku);
		}
		return null;
	}

	public void BuyCoin(string sku)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("buyCoins", sku);
		}
	}

	public void ContactUs()
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("sendFeedback");
		}
	}

	public void ShareApp()
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("shareApp");
		}
	}

	public void RateUs()
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("rateUs");
		}
	}

	public string GetAppName()
	{
		// Falls back to a fixed name literal when no Java class is available.
		return activityClass != null ? activityClass.CallStatic<string>("getAppName") : "The Fact of Marriage";
	}

	public string GetVersionName()
	{
        // Without the Java side, Unity's own Application.version is used instead.
        return activityClass != null ? activityClass.CallStatic<string>("getVersionName") : Application.version;
	}

	/// <summary>
	/// Returns true only to say the code was handed to Java; this method does not return the
	/// verification result. A null or empty code, or a missing handle, gives false with no call.
	/// </summary>
	public bool TryVerifyGiftCode(string giftCode)
	{
		if(activityClass == null)
		{
			return false;
		}
		if(string.IsNullOrEmpty(giftCode))
		{
			return false;
		}

		activityClass.CallStatic("verifyGiftCode", giftCode);
		return true;
	}

	public string GetConfigString(bool force)
	{
		if(activityClass == null)
		{
			return null;
		}
		return null;
	}

	public void ShowToast(string msg)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("showToast", msg);
		}
	}

	public void PrintLog(string msg)
	{
		if(adBridgeClass != null)
		{
			// Log output goes through the ad bridge class, not the activity, so it depends on that
			// handle alone.
			adBridgeClass.CallStatic ("logMsg", msg);
		}
	}

	public void PerformHapticFeedback()
	{
		if(activityClass != null)
		{
			activityClass.CallStatic ("performHapticFeedback");
		}
	}

	public void ReportEventByFireBase(string eventName, string paramsJson)
	{
		if(firebaseAnalyticsHelperClass != null)
		{
			firebaseAnalyticsHelperClass.CallStatic ("sendEvent", eventName, paramsJson);
		}
	}

	public void RecordFbAppEvent(string name)
	{
		if(activityClass == null)
		{
			return;
		}

		activityClass.CallStatic("logEvent", name);
	}

	public bool IsNotificationOn()
	{
		// Unlike the other queries, this one reports notifications as on when the manager handle
		// is missing.
		return userNotificationManagerClass == null || userNotificationManagerClass.CallStatic<bool>("isNotificationOn");
	}

	public void SetIsNotificationOn(bool isOn)
	{
		if (userNotificationManagerClass != null)
		{
			// The flag is sent to Java as the int 1 or 0 rather than as a bool.
			userNotificationManagerClass.CallStatic ("setIsNotificationOn", isOn ? 1 : 0);
		}
	}

	public bool ShouldOpenWordPage()
	{
		return userNotificationManagerClass != null && userNotificationManagerClass.CallStatic<bool> ("shouldOpenWordPage");
	}

	/// <summary>
	/// These launch-source queries ask the activity which notification opened the app; each returns
	/// false without the handle.
	/// </summary>
	public bool IsFromHintVideoNotify()
	{
		return activityClass != null && activityClass.CallStatic<bool>("isHintVideoNotify");
	}

	public bool IsFromThreestarNotify()
	{
		return activityClass != null && activityClass.CallStatic<bool>("isGamePlayNotify");
	}

	public bool IsFromLoginRewardNotify()
	{
		return activityClass != null && activityClass.CallStatic<bool>("isLoginRewardNotify");
	}

	public bool IsFromChallengeNotify()
	{
		return activityClass != null && activityClass.CallStatic<bool>("isChallengeNotify");
	}

	public bool IsFromPlayAgainNotify()
	{
		return activityClass != null && activityClass.CallStatic<bool>("isPlayAgainNotify");
	}

	public bool IsFromUnlockNextChapterNotify()
	{
		return activityClass != null && activityClass.CallStatic<bool>("isUnlockNextChapterNotify");
	}

	public int GetRecommendLevel()
	{
		// Level carried by the game-play notification; 0 when the handle is missing.
		return activityClass != null ? activityClass.CallStatic<int>("getLevelFromGamePlayNotify") : 0;
	}

	public void RecordMaxLevelCount(int count)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("recordMaxLevelCount", count);
		}
	}

	public void RecordPassedLevelInfos(string info)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("recordPassedLevelInfos", info);
		}
	}

	public void RecordNone3StarPassedLevel(int level)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("recordNone3StarPassedLevel", level);
		}
	}

	public void RecordMaxPassedLevel(int level)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("recordMaxPassedLevel", level);
		}
	}

	public void ResetCurLevelRetryTimes(int levelOrder)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("resetCurLevelRetryTimes");
		}
	}

	public void RecordCurLevelFailureTimes(int levelOrder)
	{
		if(activityClass != null)
		{
			activityClass.CallStatic("recordCurLevelFailureTimes", levelOrder);
		}
	}

	public bool IsUserBehaviorLogEnable()
	{
		if(activityClass != null)
		{
			return activityClass.CallStatic<bool>("isUserBehaviorLogEnable");
		}
		return false;
	}

	public void ReportFirstOperationFromNtf()
	{
		if(userNotificationManagerClass != null)
		{
			userNotificationManagerClass.CallStatic ("recordFirstOperationFromNtf");
		}
	}

	public void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int levelOrder, string answer, string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs)
	{
		if (userNotificationManagerClass != null)
		{
			// The ten values are passed by position, and CallStatic builds the Java signature from
			// the argument types, so reordering them or changing a type breaks the match with the
			// Java method.
			userNotificationManagerClass.CallStatic ("recordCurrentStatus", wrong, illegal, hint, balance, levelOrder, answer, letters, nextUnLockToolLevel, nextUnLockToolName, bombs);
		}
	}

	public string GetTestUserGroup(string testId)
	{
		// Null when analytics is unavailable, so callers must treat null as no group.
		return analyticsHelperClass != null ? analyticsHelperClass.CallStatic<string>("getTestUserGroup", testId) : null;
	}
}
