// Stand-in for Unity IAP (billing): a product of the store; a paid purchase gives it a receipt
// and a transaction id.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(string id)
		{
			definition = new ProductDefinition(id);
			metadata = new ProductMetadata(id);
			availableToPurchase = true;
		}
	}
}
