using System;
using System.Collections.Generic;

public static class StringUtil
{
	/// <summary>
	/// Null equals null; otherwise an ordinal comparison that ignores case.
	/// </summary>
	public static bool IsEqualToIgnoreCase(string a, string b)
	{
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Each character of the string with the positions where it occurs: "C_C" gives C: [0, 2] and
	/// _: [1].
	/// </summary>
	public static Dictionary<char, List<int>> CountMap(string str)
	{
		var map = new Dictionary<char, List<int>>();
		for (int i = 0; i < str.Length; i++)
		{
			List<int> positions;
			if (!map.TryGetValue(str[i], out positions))
			{
				positions = new List<int>();
				map.Add(str[i], positions);
			}
			positions.Add(i);
		}
		return map;
	}
}
