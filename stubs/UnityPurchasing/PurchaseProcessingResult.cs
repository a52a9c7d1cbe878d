// Stand-in for Unity IAP (billing): what the listener answers to a purchase it was handed.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Pending
	}
}
