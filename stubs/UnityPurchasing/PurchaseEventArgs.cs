// Stand-in for Unity IAP (billing): the purchase handed to the store listener.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}
}
