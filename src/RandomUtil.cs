using UnityEngine;

public static class RandomUtil
{
	/// <summary>
	/// True with the given probability, from 0 (never) to 1 (always).
	/// </summary>
	public static bool GetBool(float probability)
	{
		return Random.value < probability;
	}
}
