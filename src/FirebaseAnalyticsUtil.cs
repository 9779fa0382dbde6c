/// <summary>
/// Sends Firebase events through the platform. User-behaviour events go out only while
/// Reg.isRecordUserBehavior is set or the platform enables its user-behaviour log.
/// </summary>
public static class FirebaseAnalyticsUtil
{
	public static bool IsRecordUserBehavior
	{
		get { return Reg.isRecordUserBehavior || Reg.PlatformAPI.IsUserBehaviorLogEnable(); }
	}

	public static void SendEvent(string eventName, string paramsJson)
	{
		Reg.PlatformAPI.ReportEventByFireBase(eventName, paramsJson);
	}

	public static void recordUserBehavior(string eventName, string paramsJson = "")
	{
		if (IsRecordUserBehavior)
		{
			SendEvent(eventName, paramsJson);
		}
	}
}
