// Stand-in for Unity IAP (billing): a product's store id.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string storeSpecificId { get; private set; }

		internal ProductDefinition(string id)
		{
			storeSpecificId = id;
		}
	}
}
