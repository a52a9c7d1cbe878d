/*
 * Runs in-app purchases through Unity IAP, with product lists and receipt checks handled by the
 * game backend. Initialize first fetches the store bundles from the backend and then registers
 * them with UnityPurchasing. ProcessPurchase leaves each purchase pending and hands it to a
 * PurchaseValidator. The validator reports the receipt to the backend, and on success the manager
 * confirms the purchase and raises OnPurchaseValidated with the shield count.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

[System.Serializable]
public class PurchaseEvent : UnityEvent<Product, int> {
	
}

[System.Serializable]
public class PurchaseFailureEvent : UnityEvent<Product, PurchaseFailureReason> {

}

public class IAPManager : Singleton<IAPManager>, IStoreListener
{
	private IStoreController mController;
	private IExtensionProvider mExtensions;

	private List<StoreBundle> mStoreBundles;

	public UnityEvent OnInitialization = new UnityEvent();
	public UnityEvent OnSentToValidation = new UnityEvent();
	public PurchaseEvent OnPurchaseValidated = new PurchaseEvent();
	public PurchaseFailureEvent OnPurchaseHasFailed = new PurchaseFailureEvent();

	void Awake() {
		// Any extra instance destroys itself; the singleton instance is kept across scene loads.
		if (Singleton<IAPManager>.Instance != this) {
			Destroy(this.gameObject);
		}
		else {
			DontDestroyOnLoad(Singleton<IAPManager>.Instance);
		}
	}
	
	public void Initialize() {
		if (!IsInitialized()) {
            RetrieveProducts();
		}
    }

	public bool IsInitialized() {
        return mController != null && mExtensions != null;
    }

	public Product GetProduct(string productID) {
		Product p = null;
		
		if(IsInitialized()) {
			p = mController.products.WithID(productID);
		}

		return p;
	}

	/// <summary>
	/// Returns a copy of the list. The list is only set once a successful backend response arrives,
	/// so call this after OnInitialization.
	/// </summary>
	public List<StoreBundle> GetStoreBundle() {
		return new List<StoreBundle>(mStoreBundles);
	}

	/// <summary>
	/// Does nothing before initialization, for unknown IDs, or for products that are not available
	/// to purchase.
	/// </summary>
	public void Purchase(string productID) {
		try {
			if (IsInitialized()) {
				Product product = mController.products.WithID(productID);
				if (product != null && product.availableToPurchase) {
					mController.InitiatePurchase(product);
				}
			}
		}
		catch (System.Exception) {
		}
	}

	public void RestorePurchases() {
        if (!IsInitialized()) {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			IAppleExtensions appleExtensions = mExtensions.GetExtension<IAppleExtensions>();
            
			appleExtensions.RestoreTransactions((bool success) => {

            });
        }
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        mController = controller;
        mExtensions = extensions;

		if (OnInitialization != null) {
			OnInitialization.Invoke();
		}
    }
    
    public void OnInitializeFailed(InitializationFailureReason error) {
    }

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		if (OnPurchaseHasFailed != null) {
			OnPurchaseHasFailed.Invoke(product, failureReason);
		}
    }
        
    /// <summary>
    /// Returning Pending leaves the transaction open until ConfirmPendingPurchase is called after
    /// the backend accepts the receipt.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        Product product = e.purchasedProduct;

		PurchaseValidator validator = new PurchaseValidator();
		validator.OnValidationSuccess.AddListener(OnValidationSuccess);
		validator.OnValidationError.AddListener(OnValidationError);
		validator.ValidatePurchase(product);

		if (OnSentToValidation != null) {
			OnSentToValidation.Invoke();
		}

		return PurchaseProcessingResult.Pending;
    }

	/// <summary>
	/// The purchase is not confirmed here, so it stays pending in the store. Listeners receive
	/// SignatureInvalid as the reason.
	/// </summary>
	void OnValidationError(PurchaseValidator validator, int shieldsBought) {
		Unsubscribe(validator);

		if (OnPurchaseHasFailed != null) {
			OnPurchaseHasFailed.Invoke(validator.Product, PurchaseFailureReason.SignatureInvalid);
		}
	}

	void OnValidationSuccess(PurchaseValidator validator, int shieldsBought) {
		// Listeners are removed first so that this validator holds no further references to the
		// manager's handlers.
		Unsubscribe(validator);

		mController.ConfirmPendingPurchase(validator.Product);

		if (OnPurchaseValidated != null) {
			OnPurchaseValidated.Invoke(validator.Product, shieldsBought);
		}
	}

	void Unsubscribe(PurchaseValidator validator) {
		validator.OnValidationSuccess.RemoveListener(OnValidationSuccess);
		validator.OnValidationError.RemoveListener(OnValidationError);
	}

	void RetrieveProducts() {
		Singleton<Backend>.Instance.GetStoreProducts(Singleton<Cache>.Instance.User.DeviceID, Initialize);
	}

    /// <summary>
    /// Every bundle is registered as a consumable under its PurchaseID. If the backend status is
    /// not OK, the request is sent again at once.
    /// </summary>
    void Initialize(BackendResponse response, List<StoreBundle> products) {
		if(response.Status == ResponseStatus.OK) {
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			mStoreBundles = products;

			for(int i = 0; i < products.Count; i ++) {
				StoreBundle p = products[i];

				ProductType type = ProductType.Consumable;

				builder.AddProduct(p.PurchaseID, type);
			}

			UnityPurchasing.Initialize(this, builder);
		}
		else {
			RetrieveProducts();
		}
    }

	/// <summary>
	/// Validates one purchase. It extracts the signed data and signature from the Unity receipt and
	/// sends them to the backend with the device ID and the store-specific product ID.
	/// </summary>
	private class PurchaseValidator {
		public static readonly string SIGNED_DATA	= "SignedData";
		public static readonly string SIGNATURE		= "Signature";
		public static readonly string IOS_RECEIPT	= "Receipt";

		public Product Product;

		public ValidatorEvent OnValidationSuccess = new ValidatorEvent();
		public ValidatorEvent OnValidationError = new ValidatorEvent();

		public void ValidatePurchase(Product product) {
			Product = product;
			// The validator is not a MonoBehaviour, so its coroutine runs on the manager instance.
			Singleton<IAPManager>.Instance.StartCoroutine(ValidatePurchase(Product, 0f));
		}

		IEnumerator ValidatePurchase(Product product, float delay) {
			if(delay > 0) {
				yield return new WaitForSeconds(delay);
			}

			string receipt = product.receipt;
			Dictionary<string, object> wrapper = MiniJSON.Json.Deserialize(receipt) as Dictionary<string, object>;
			
			if (wrapper == null) {
				// A receipt that does not parse to a JSON object ends the coroutine with this
				// exception, and no validation event is raised.
				throw new InvalidReceiptDataException();
			}
			
			string payload = (string)wrapper["Payload"];
			Dictionary<string, string> receiptData = ExtractReceiptData(payload);

			Singleton<Backend>.Instance.PurchaseProduct(Singleton<Cache>.Instance.User.DeviceID, product.definition.storeSpecificId,
				receiptData, OnPurchaseReported);
		}

		void OnPurchaseReported(BackendResponse response, ShieldsTransaction transaction) {
			if(Product != null) {
				if(response.Status == ResponseStatus.OK) {
					if(OnValidationSuccess != null) {
						OnValidationSuccess.Invoke(this, transaction.ShieldsBought);
					}
				}
				else {
					// When the backend reports WWW_ERROR_CODE, the whole receipt is sent again
					// after 3 seconds; any other failure raises OnValidationError with zero
					// shields.
					if(response.Code == Backend.WWW_ERROR_CODE) {
						Singleton<IAPManager>.Instance.StartCoroutine(ValidatePurchase(Product, 3f));
					}
					else {
						if(OnValidationError != null) {
							OnValidationError.Invoke(this, 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the "json" and "signature" strings from the receipt's Payload and stores them
		/// under the SignedData and Signature keys.
		/// </summary>
		Dictionary<string, string> ExtractReceiptData(string payload) {
			Dictionary<string, string> receiptData = new Dictionary<string, string>();

			Dictionary<string, object> payloadData = MiniJSON.Json.Deserialize(payload) as Dictionary<string, object>;

			string data = (string)payloadData["json"];
			string signature = (string)payloadData["signature"];

			receiptData.Add(SIGNED_DATA, data);
			receiptData.Add(SIGNATURE, signature);

			return receiptData;
		}
	}

	[System.Serializable]
	private class ValidatorEvent : UnityEvent<PurchaseValidator, int> {
		
	}
}
