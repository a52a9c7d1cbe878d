// Stand-in for Unity IAP (billing): the Apple store's restore of past purchases.
using System;

namespace UnityEngine.Purchasing
{
	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}
}
