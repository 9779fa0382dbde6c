/*
 * Three SKU kinds; Invalid is the zero default value.
 */
namespace IAP
{
	public enum SkuType
	{
		Invalid,
		RemoveAds,
		Price
	}
}
