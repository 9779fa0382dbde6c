/*
 * Static wrapper over Unity PlayerPrefs that returns the caller's default for a missing key
 * instead of the PlayerPrefs default, and stores booleans as the ints 1 or 0. Writes go to disk
 * only when Save is called, except RecordInterstialShowTime, which saves at once.
 */
using UnityEngine;
using Core;


// custom player prefs

public static class CPlayerPrefs {

	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey(key);
	}
	
	public static void DeleteKey(string key){
		PlayerPrefs.DeleteKey(key);
	}
	
	public static void DeleteAll() {
		PlayerPrefs.DeleteAll();
	}
	
	public static int GetInt(string key, int defaultValue = 0){
		return HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
	}
	
	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key ,value);
	}

	public static float GetFloat(string key, float defaultValue = 0){
		return HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key ,value);
	}
	
	public static string GetString(string key, string defaultValue = null){
		return HasKey(key) ? PlayerPrefs.GetString(key) : defaultValue;
	}
	
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key ,value);
	}
	
	public static bool GetBool(string key, bool defaultValue = false){
		// Only a stored 1 reads as true; any other int, such as 2, reads as false.
		return HasKey(key) ? 1 == PlayerPrefs.GetInt(key) : defaultValue;
	}
	
	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
	
	public static void Save() {
		PlayerPrefs.Save();
	}

	public static void RecordInterstialShowTime()
	{
		// Stores the current Unix timestamp from TimeUtil, then flushes so the value persists even
		// if the app quits before another Save.
		SetInt("last_show_interstial_time", TimeUtil.GetCurentUnixTimeStamp());
		PlayerPrefs.Save();
	}

}
