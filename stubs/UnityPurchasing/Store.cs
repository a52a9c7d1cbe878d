// Stand-in for Unity IAP (billing): the store itself. Unpaid, a purchase fails through the
// listener's OnPurchaseFailed; paid (tests only), the product gets a Google Play style receipt
// ({"Store", "TransactionID", "Payload": "{\"json\", \"signature\"}"}) and goes to ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private IStoreListener mListener;
		private ProductCollection mProducts = new ProductCollection();

		public ProductCollection products
		{
			get { return mProducts; }
		}

		public Store(IStoreListener listener, List<string> productIds)
		{
			mListener = listener;

			foreach (string id in productIds)
			{
				mProducts.Add(new Product(id));
			}
		}

		public void InitiatePurchase(Product product)
		{
			if (!UnityPurchasing.AnswersPaid)
			{
				mListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}

			string transactionId = "GPA." + Guid.NewGuid().ToString("N");
			string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "orderId", transactionId },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseToken", Guid.NewGuid().ToString("N") }
			});
			string payload = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "json", purchase },
				{ "signature", "test-signature" }
			});

			product.transactionID = transactionId;
			product.receipt = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "Store", "GooglePlay" },
				{ "TransactionID", transactionId },
				{ "Payload", payload }
			});

			mListener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void ConfirmPendingPurchase(Product product)
		{
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// Nothing was bought before: the restore succeeds with nothing to hand back.
			callback(true);
		}
	}
}
