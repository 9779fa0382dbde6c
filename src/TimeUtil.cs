using System;

public static class TimeUtil
{
	/// <summary>
	/// Seconds since 1970-01-01 UTC, as an int because callers keep it with PlayerPrefs.SetInt.
	/// </summary>
	public static int GetCurentUnixTimeStamp()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
