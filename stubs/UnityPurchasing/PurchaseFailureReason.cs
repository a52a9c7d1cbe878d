// Stand-in for Unity IAP (billing): why a purchase failed. The stand-in's unpaid store answers
// PaymentDeclined; the game itself raises SignatureInvalid and checks UserCancelled.
namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		SignatureInvalid,
		UserCancelled
	}
}
