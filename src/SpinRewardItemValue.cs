/// <summary>
/// One spin reward entry pairing an item type, an integer value and a float chance.
/// </summary>
public struct SpinRewardItemValue
{
	public SpinRewardItemType itemType;

	public int itemValue;

	public float chance;
}
