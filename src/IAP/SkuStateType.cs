/*
 * Three SKU display states; Normal is the zero default.
 */
namespace IAP
{
	public enum SkuStateType
	{
		Normal,
		Hot,
		Best
	}
}
