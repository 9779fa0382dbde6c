/*
 * Implements IPlatformAPI with no native calls: reports and user actions are written to the Unity
 * log or ignored, and queries return fixed values, so the game can run where no platform bridge
 * exists.
 */
using UnityEngine;

public class DefaultAPI : IPlatformAPI
{
	public DefaultAPI ()
	{
	}

	public void Initialize () {}

    public void ReportEvent(string category, string action, string label)
    {
        Debug.Log(string.Format("ReportEvent:{0}, {1}, {2}", category, action, label));
    }

    public void ReportRealTimeEvent(string category, string action, string label)
    {
        Debug.Log(string.Format("ReportRealTimeEvent:{0}, {1}, {2}", category, action, label));
    }

    /// <summary>
    /// Fixed answers: no user is ad-free, no sku is a no-ads sku, and prices are null.
    /// </summary>
    public bool IsAdFreeUser()
    {
        return false;
    }

	public bool IsNoAdsPriceSku(string sku)
	{
		return false;
	}

    public string GetSkuPrice(string sku)
    {
        return null;
    }
    public void BuyCoin(string sku) { }

    public void ContactUs()
    {
        Debug.Log(string.Format("ContactUs"));
    }

    public void ShareApp()
    {
        Debug.Log(string.Format("ShareApp"));
    }

    public void RateUs() { }

	public string GetAppName()
	{
		return "The Fact of Marriage";
	}

	public string GetVersionName()
	{
		return Application.version;
	}

    public bool TryVerifyGiftCode(string giftCode)
    {
        // The result comes from RandomUtil.GetBool(0.5f) and does not depend on giftCode.
        return RandomUtil.GetBool(0.5f);
    }

	public string GetConfigString(bool isForce)
	{
		return null;
	}

	public void ShowToast(string msg)
	{
		Debug.Log (string.Format("ShowToast,{0}", msg));
	}

	public void PrintLog(string msg)
	{
		Debug.Log (msg);
	}

	public void PerformHapticFeedback()
	{
		
	}

    public void ReportEventByFireBase(string eventName, string paramsJson)
    {
    }

	public void RecordFbAppEvent(string name)
	{
		Debug.Log (string.Format("logAppEvent,"+name));
	}

	public bool IsUserBehaviorLogEnable()
	{
		return false;
	}

	public bool IsNotificationOn()
	{
		// Reports notifications as off, whereas AndroidAPI reports them as on when its manager
		// handle is missing.
		return false;
	}

	public void SetIsNotificationOn(bool isOn)
	{

	}

	public bool ShouldOpenWordPage()
	{
		return false;
	}

	public bool IsFromHintVideoNotify()
	{
		return false;
	}

	public bool IsFromThreestarNotify()
	{
		return false;
	}

	public bool IsFromLoginRewardNotify()
	{
		return false;
	}

	public bool IsFromChallengeNotify()
	{
		return false;
	}

	public bool IsFromPlayAgainNotify()
	{
		return false;
	}

	public bool IsFromUnlockNextChapterNotify()
	{
		return false;
	}

	public int GetRecommendLevel()
	{
		// Returns level 1 here, while AndroidAPI falls back to 0.
		return 1;
	}

	public void RecordMaxLevelCount(int count)
	{
		
	}

	public void RecordPassedLevelInfos(string info)
	{
		
	}

	public void RecordNone3StarPassedLevel(int levelOrder)
	{
		
	}

	public void RecordMaxPassedLevel(int levelOrder)
	{
		
	}

	public void ResetCurLevelRetryTimes(int levelOrder)
	{
		
	}

	public void RecordCurLevelFailureTimes(int levelOrder)
	{
		
	}

	public void ReportFirstOperationFromNtf()
	{
		
	}

	public void RecordCurrentStatus(int wrong, int illegal, int hint, int balance, int levelOrder, string answer, string letters, int nextUnLockToolLevel, string nextUnLockToolName, int bombs)
	{
		// Only the tool level and name are logged; the other status values are dropped.
		PrintLog (nextUnLockToolLevel + "," + nextUnLockToolName);
	}

	public string GetTestUserGroup(string testId)
	{
		// Fixed group "B", so a caller comparing groups gets B for every test id.
		return "B";
	}
}
