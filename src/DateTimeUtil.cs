/*
 * Formats a count of seconds as a countdown string and compares dates by calendar day.
 */
using UnityEngine;
using System;

public static class DateTimeUtil
{
	public static string FormatTime (double time)
	{
		TimeSpan ts = TimeSpan.FromSeconds(time);
		// TotalDays is truncated, so 1.9 days still shows "1 day left".
		int d = (int)ts.TotalDays;
		if (d > 1)
		{
			return string.Format("{0} days left", d);
		}
		if (d == 1)
		{
			return string.Format("{0} day left", d);
		}

		// Example: 3725 s gives 01:02:05, and 125 s gives 02:05.
		int h = (int)((time / 60d / 60d) % 24d);
		int m = (int)((time / 60d) % 60d);
		int s = (int)(time % 60d);

		if (h > 0)
		{
			return string.Format ("{0:D2}:{1:D2}:{2:D2}", h, m, s);
		}
		return string.Format ("{0:D2}:{1:D2}", m, s);
	}

	public static bool IsSameDay(DateTime dateTime, DateTime otherDateTime)
	{
		return dateTime.Year == otherDateTime.Year && dateTime.DayOfYear == otherDateTime.DayOfYear;
	}
}
