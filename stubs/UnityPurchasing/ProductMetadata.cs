// Stand-in for Unity IAP (billing): what the store tells of a product. The stand-in store knows
// only the product id, so the title is the id and the price is nothing.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		public string localizedTitle { get; private set; }
		public string localizedPriceString { get; private set; }
		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }

		internal ProductMetadata(string title)
		{
			localizedTitle = title;
			localizedPriceString = string.Empty;
			localizedPrice = 0m;
			isoCurrencyCode = string.Empty;
		}
	}
}
