/// <summary>
/// Declares the host-platform services the game calls: event reporting in plain, real-time and
/// Firebase forms, SKU price lookup and coin purchase, ad-free and no-ads checks, app name and
/// version, gift-code verification, a config string with a force flag, and toasts, logs and
/// haptics. Further members report whether the launch came from particular notifications, toggle
/// notifications, and record level progress, failures and current status. ReportEventByFireBase
/// takes its parameters as one JSON string, so callers serialize them first.
/// </summary>
public interface IPlatformAPI
{
	void Initialize();

	void ReportEvent(string category, string action, string label);

	void ReportRealTimeEvent(string category, string action, string label);

	bool IsAdFreeUser();

	bool IsNoAdsPriceSku(string sku);

	string GetSkuPrice(string sku);

	void BuyCoin(string sku);

	void ContactUs();

	void ShareApp();

	void RateUs();

	string GetAppName();

	string GetVersionName();

	bool TryVerifyGiftCode(string giftCode);

	string GetConfigString(bool force);

	void ShowToast(string msg);

	void PrintLog(string msg);

	void PerformHapticFeedback();

	void ReportEventByFireBase(string eventName, string paramsJson);

	void RecordFbAppEvent(string name);

	bool IsUserBehaviorLogEnable();

	bool IsNotificationOn();

	void SetIsNotificationOn(bool isOn);

	bool ShouldOpenWordPage();

	bool IsFromHintVideoNotify();

	bool IsFromThreestarNotify();

	bool IsFromLoginRewardNotify();

	bool IsFromChallengeNotify();

	bool IsFromPlayAgainNotify();

	bool IsFromUnlockNextChapterNotify();

	int GetRecommendLevel();

	void RecordMaxLevelCount(int count);

	void RecordPassedLevelInfos(string info);

	void RecordNone3StarPassedLevel(int levelOrder);

	void RecordMaxPassedLevel(int levelOrder);

	void ResetCurLevelRetryTimes(int levelOrder);

	void RecordCurLevelFailureTimes(int levelOrder);

	void ReportFirstOperationFromNtf();

	void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int levelOrder, string answer, string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs);

	string GetTestUserGroup(string testId);
}
