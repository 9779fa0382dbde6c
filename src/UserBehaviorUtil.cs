using SimpleJSON;

/// <summary>
/// Reports a step of the player as the "user_behavior" event: the page, the click name and, when
/// given, the current level's name or a free text.
/// </summary>
public static class UserBehaviorUtil
{
	public static void TrackUserBehavior(string page, string action)
	{
		Track(page, action, false, null);
	}

	/// <summary>
	/// withLevelInfo adds the current level's name as level_info.
	/// </summary>
	public static void TrackUserBehavior(string page, string action, bool withLevelInfo)
	{
		Track(page, action, withLevelInfo, null);
	}

	public static void TrackUserBehavior(string page, string action, string info)
	{
		Track(page, action, false, info);
	}

	static void Track(string page, string action, bool withLevelInfo, string info)
	{
		// Checked first, so nothing is built (nor level data read) while recording is off.
		if (!FirebaseAnalyticsUtil.IsRecordUserBehavior)
		{
			return;
		}
		var json = new JSONObject();
		json.Add(FireBaseParamsName.PARAMS_PAGE, page);
		json.Add(FireBaseParamsName.PARAMS_CLICK_NAME, action);
		if (withLevelInfo)
		{
			json.Add(FireBaseParamsName.PARAMS_LEVEL_INFO, GameData.GetLevelName(GameData.CurrentLevelOrder));
		}
		if (info != null)
		{
			json.Add(FireBaseParamsName.PARAMS_INFO, info);
		}
		FirebaseAnalyticsUtil.SendEvent(FireBaseEventName.EVENT_USER_BEHAVIOR, json.ToString());
	}
}
