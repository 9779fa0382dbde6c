/// <summary>
/// Explicit values follow the implicit sequence: None is 0, through to Bomb_1 at 8.
/// </summary>
public enum GiftType
{
	None,
	Coin_25 = 1,
	DoubleCoins,
	SpinReward = 3,
	SpinReward_Box,
	EscapeObject,
	NoAd,
	Hint_1,
	Bomb_1
}
