// Stand-in for Unity IAP (billing): the store the game buys from.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}
}
