/*
 * Reads tunable values from a JSON config string supplied by the platform API, fetching and
 * parsing it again on every call. GetTrigger returns the node under one top-level key, or null
 * when the string is empty or parsing throws. Each getter falls back to its hard-coded default
 * only when that node is null.
 */
using UnityEngine;
using SimpleJSON;

public static class ConfigManager{

    public static JSONNode GetServerTrigger(string key) {
		return GetTrigger(key);
    }
	
	public static JSONNode GetTrigger(string key) {
		var config = Reg.PlatformAPI.GetConfigString(false);
        if (string.IsNullOrEmpty(config)) return null;
		
		JSONNode json = null;
		try {
			// Any exception thrown while parsing is swallowed, so a malformed config behaves like
			// an absent one.
			json = JSON.Parse(config);
			json = json[key];
		} catch {
			json = null;
		}

		return json;
	}

	public static int GetInitCoinCount()
	{
		var json = GetTrigger("coin");
		// The default of 150 applies only when the whole "coin" node is absent, not when just its
		// "init" field is missing; the other coin getters follow the same rule.
		return (json != null) ? json["init"].AsInt : 150;
	}

	public static int GetHintCoinCount()
	{
		var json = GetTrigger("coin");
		return (json != null) ? json["hint"].AsInt : 60;
	}

	public static int GetBombCostCount()
	{
		return 60;
	}

	public static int GetInterstialIntervalEnable()
	{	
		var json = GetTrigger("interstial");
		return (json != null) ? json["interval_enable"].AsInt : 1;
	}

	public static int GetInterstialInterval()
	{
		var json = GetTrigger("interstial");
		return (json != null) ? json["interval"].AsInt : 60;
	}

	public static int GetLevelClearCoinCount()
	{
		var json = GetTrigger("coin");
		return (json != null) ? json["level_clear"].AsInt : 100;
	}

	public static int GetChapterClearCoinCount()
	{
		var json = GetTrigger("coin");
		return (json != null) ? json["chapter_clear"].AsInt : 20;
	}

	public static int GetFreeCoinsCount()
	{
		var json = GetTrigger("coin");
		return (json != null) ? json["free_coin"].AsInt : 50;	
	}

	public static int GetVerifyIAPEnabled()
	{
		var json = GetTrigger("verify_iap");
        // "verify_iap" is read as a bare value, not as an object with named fields.
        return (json != null) ? json.AsInt : 1;
	}

}
