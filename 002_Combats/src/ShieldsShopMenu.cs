/*
 * HUD menu that lists shield bundles for in-app purchase and carries one purchase through to its
 * result. On the first focus it shows a loading panel, then builds one StoreBundleSlot per store
 * bundle once the IAP manager is initialized, either at once or through its OnInitialization
 * event. Selecting a slot attaches the menu to the manager's purchase events, blocks the HUD and
 * starts the purchase. Validation adds the shields and shows a confirmation dialog, and a failure
 * shows its reason unless the user cancelled; both outcomes detach the listeners and hide the
 * blocker. Removal recycles the slots and clears the initialized flag, so the next focus rebuilds
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Dialogs;

public class ShieldsShopMenu : HudMenu {
	
	public static readonly string TITLE						= "060.text.title";
	public static readonly string PURCHASE_VALIDATED_TITLE	= "061.text.purchase.completed.title";
	public static readonly string PURCHASE_VALIDATED_BODY	= "061.text.purchase.completed.content";
	public static readonly string PROCESSING_PURCHASE		= "061.text.processing.purchase";

	public static readonly MenuType MENU_TYPE = MenuType.ShieldsShop;

	/// <summary>
	/// Only the shields resource bar is shown while this menu is open.
	/// </summary>
	private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[] { ResourceBar.Shields };

    public StoreBundleSlot	StoreBundleSlotPrefab;
    public Transform		Content;
	public LoadingPanel		LoadingPanel;

	/// <summary>
	/// Set on removal, so a backend response that arrives afterwards adds no slots.
	/// </summary>
	private bool					mRemoved;
	private bool					mInitialized;
	private ApplicationFocusManager	mFocusManager;

	private List<StoreBundleSlot>	mBundleSlots	= new List<StoreBundleSlot>();

//Unity Methods
	private void Awake() {
		mFocusManager = FindObjectOfType<ApplicationFocusManager>();
	}

	private void Start() {
		StoreBundleSlotPrefab.CreatePool(3);
	}

	//Override Methods
	public override ResourceBar[] GetBarsRequired() {
		return BARS_REQUIRED;
	}

	public override MenuType GetMenuType() {
		return MENU_TYPE;
	}

	public override string GetTitle() {
		return Singleton<Configuration>.Instance.Localization.GetText(TITLE);
	}

	public override void OnFocusGained() {
		base.OnFocusGained();

		// Focus can be gained many times; the list is built only on the first focus after creation
		// or after removal.
		if(!mInitialized) {
			Initialize();
		}
	}

	public override void OnRemoval() {
		RemoveSlots();
		mInitialized	= false;
		mRemoved		= true;
	}

	//Class's Methods
	private void Initialize() {
		// Set before loading starts, so a second focus during loading does not start another
		// build.
		mInitialized	= true;
		mRemoved		= false;
		LoadingPanel.Show();

		if(Singleton<IAPManager>.Instance.IsInitialized()) {
			PopulateProductList();
		} else {
			// Defers the build until the manager reports it is ready, and the loading panel stays
			// up until then.
			Singleton<IAPManager>.Instance.OnInitialization.AddListener(PopulateProductList);
		}
	}
	
	private void OnBundleSelected(StoreBundle bundle) {
		// Purchase listeners are attached here and removed in both outcome handlers, so outside a
		// purchase this menu does not react to the manager's results.
		Subscribe(Singleton<IAPManager>.Instance);
		Singleton<HudController>.Instance.Blocker.Show();
		mFocusManager.SetStrict(false);

		Singleton<IAPManager>.Instance.Purchase(bundle.PurchaseID);
	}

	private void OnStartedProcessing() {
		// Replaces the blocker's message once the purchase has been sent for validation.
		Singleton<HudController>.Instance.Blocker.Message.text = Singleton<Configuration>.Instance.Localization.GetText(PROCESSING_PURCHASE);
	}

	private void OnProductValidated(Product product, int shieldsBought) {
		Singleton<Cache>.Instance.UserSetActive(true, true);
		Unsubscribe(Singleton<IAPManager>.Instance);
		// The cache is credited with the shield count the manager reports, and the same count
		// fills the dialog body.
		Singleton<Cache>.Instance.AddShields(shieldsBought);
		Singleton<HudController>.Instance.Blocker.Hide(false);

		var localization = Singleton<Configuration>.Instance.Localization;
		Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(
			localization.GetText(PURCHASE_VALIDATED_TITLE),
			localization.GetText(PURCHASE_VALIDATED_BODY, shieldsBought.ToString()),
			localization.GetText(Localisation.ACCEPT),
			() => {},
			() => {},
			DialogId.Dialog_061
		);
	}

	private void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Singleton<Cache>.Instance.UserSetActive(true, true);
		Unsubscribe(Singleton<IAPManager>.Instance);
		Singleton<HudController>.Instance.Blocker.Hide(false);

		// A cancel by the user closes silently; any other reason shows its enum name as the dialog
		// body.
		if(reason != PurchaseFailureReason.UserCancelled) {
			var localization = Singleton<Configuration>.Instance.Localization;
			Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(
				"Purchasing Error",
				reason.ToString(),
				localization.GetText(Localisation.ACCEPT),
				() => {},
				() => {},
				DialogId.Unknown
			);
		}
	}

	private void PopulateProductList() {
		LoadingPanel.Hide();
		IAPManager manager = Singleton<IAPManager>.Instance;
		// A null list leaves the menu empty, with the loading panel already hidden.
		List<StoreBundle> bundles = manager.GetStoreBundle();

		if(bundles != null) {
			for(int i = 0; i < bundles.Count; i++) {
				StoreBundleSlot slot = StoreBundleSlotPrefab.Spawn(Content);
				Subscribe(slot);
				slot.transform.localScale	= Vector3.one;
				mBundleSlots.Add(slot);

				StoreBundle bundle = bundles[i];
				// Each slot gets the store product that matches the bundle's PurchaseID, so it
				// shows the store's localized title and price.
				slot.Init(manager.GetProduct(bundle.PurchaseID), bundle);
			}
		}
	}

	private void OnBundlesRetrieved(BackendResponse response, List<StoreBundle> bundleList) {
		LoadingPanel.Hide();

		if(!mRemoved) {
			for(int i = 0; i < bundleList.Count; i++) {
				StoreBundleSlot slot = StoreBundleSlotPrefab.Spawn(Content);
				Subscribe(slot);
				slot.transform.localScale	= Vector3.one;
				mBundleSlots.Add(slot);
				slot.Init(bundleList[i]);
			}
		}
	}

	private void RemoveSlots() {
		for(int i = 0; i < mBundleSlots.Count; i++) {
			StoreBundleSlot slot = mBundleSlots[i];
			// Detaching before recycling stops a reused slot from calling back into this menu.
			UnSubscribe(slot);
			slot.Recycle();
		}

		mBundleSlots.Clear();
	}

	//Events Managment
	private void Subscribe(StoreBundleSlot bundleSlot) {
		bundleSlot.OnBundleSelected += OnBundleSelected;
	}

	private void UnSubscribe(StoreBundleSlot bundleSlot) {
		bundleSlot.OnBundleSelected -= OnBundleSelected;
	}

	private void Subscribe(IAPManager manager) {
		manager.OnPurchaseValidated.AddListener(OnProductValidated);
		manager.OnPurchaseHasFailed.AddListener(OnPurchaseFailed);
		manager.OnSentToValidation.AddListener(OnStartedProcessing);
	}
	
	private void Unsubscribe(IAPManager manager) {
		manager.OnPurchaseValidated.RemoveListener(OnProductValidated);
		manager.OnPurchaseHasFailed.RemoveListener(OnPurchaseFailed);
		manager.OnSentToValidation.RemoveListener(OnStartedProcessing);
	}

}
