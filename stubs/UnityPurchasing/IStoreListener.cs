// Stand-in for Unity IAP (billing): what the game implements to hear from the store.
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}
}
