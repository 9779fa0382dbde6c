/*
 * Named integer ids for ad placements; the values are distinct but not contiguous.
 */
using UnityEngine;

public static class AdViewIDConstants
{
	public const int LevelClear = 1;
	public const int Interstitial = 2;
	public const int ChapterClear = 3;
	public const int FreeHint = 4;
	public const int ShopAd = 6;
	public const int LuckySpin = 100;
}
