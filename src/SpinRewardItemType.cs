/*
 * Six spin reward kinds, from CoinPack at zero to Empty.
 */
using System;

public enum SpinRewardItemType
{
	CoinPack,
	EscapeObject,
	RemoveAds,
	Random,
	Hint,
	Empty
}
