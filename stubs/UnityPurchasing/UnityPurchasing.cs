// Stand-in for Unity IAP (billing): starts the stand-in store for a listener. The store answers
// unpaid (every purchase fails with PaymentDeclined) unless a test sets AnswersPaid.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Combats.Tests")]

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		/// <summary>
		/// Tests only: when true, a purchase is paid and handed to the listener with a receipt.
		/// Only the tests assembly can set it.
		/// </summary>
		public static bool AnswersPaid { get; internal set; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store(listener, builder.ProductIds);
			listener.OnInitialized(store, store);
		}
	}
}
