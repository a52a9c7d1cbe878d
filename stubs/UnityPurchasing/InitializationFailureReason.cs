// Stand-in for Unity IAP (billing): why the store failed to initialise. The stand-in never fails.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
	}
}
