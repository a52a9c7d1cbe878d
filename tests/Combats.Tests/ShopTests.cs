/*
 * Opens the shields shop from the resource bar once the purchasing manager reports it is
 * initialised, then buys a bundle by invoking its slot's button. The static
 * UnityPurchasing.AnswersPaid decides whether payment succeeds, so the paid test resets it in
 * finally. Each test compares the shields on the server and in the cache, and checks that the HUD
 * blocker is lowered.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static GameHarness;

// Job 16: the shields shop, which the shields bar's button opens: the store's bundles, each bought
// through the billing stand-in, checked by the game server and added to the user's shields.
public class ShopTests
{
	static StoreBundleSlot[] OpenShop()
	{
		GameHarness.StartVillage();
		IAPManager store = Object.FindObjectOfType<IAPManager>();
		// Pump polls the IsInitialized method group each frame; the shop is opened only after it
		// returns true.
		Assert.True(GameHarness.Pump(store.IsInitialized));
		Object.FindObjectOfType<ResourceBarsController>().addShieldsButton.onClick.Invoke();
		ShieldsShopMenu shop = Object.FindObjectOfType<ShieldsShopMenu>();
		StoreBundleSlot[] slots = null;
		Assert.True(GameHarness.Pump(() => (slots = shop.Content.GetComponentsInChildren<StoreBundleSlot>()).Length > 0));
		return slots;
	}

	[Fact]
	public void APaidBundleAddsItsShields()
	{
		StoreBundleSlot[] slots = OpenShop();
		// Slots follow the server's product order, so slots[1] buys ALL[1].
		Assert.Equal(GameServer.StoreProduct.ALL.Select(x => x.Shields.ToString()), slots.Select(x => x.ShieldsAmount.text));
		int shields = ServerUser().Shields;
		DefaultDialogManager dialogs = Singleton<DefaultDialogManager>.Instance;
		BlockingPanel blocker = Object.FindObjectOfType<HudController>().Blocker;
		Localisation texts = Singleton<Configuration>.Instance.Localization;
		Assert.False(blocker.CanvasGroup.gameObject.activeSelf);

		UnityPurchasing.AnswersPaid = true;
		try
		{
			slots[1].Button.onClick.Invoke();
			// The blocker is raised within the click itself, before any frame runs, and shows the
			// processing message.
			Assert.True(blocker.CanvasGroup.blocksRaycasts);
			Assert.Equal(texts.GetText(ShieldsShopMenu.PROCESSING_PURCHASE), blocker.Message.text);
			Assert.True(GameHarness.Pump(() => dialogs.modalPanelObject.activeSelf));
		}
		finally
		{
			UnityPurchasing.AnswersPaid = false;
		}

		int bought = GameServer.StoreProduct.ALL[1].Shields;
		Assert.Equal(shields + bought, ServerUser().Shields);
		Assert.Equal(shields + bought, Singleton<Cache>.Instance.User.Shields);
		Assert.Equal(texts.GetText(ShieldsShopMenu.PURCHASE_VALIDATED_TITLE), dialogs.titleText.text);
		Assert.False(blocker.CanvasGroup.blocksRaycasts);
	}

	// The billing stand-in answers unpaid.
	[Fact]
	public void AnUnpaidPurchaseFailsAndHidesTheBlocker()
	{
		StoreBundleSlot[] slots = OpenShop();
		int shields = ServerUser().Shields;
		DefaultDialogManager dialogs = Singleton<DefaultDialogManager>.Instance;
		BlockingPanel blocker = Object.FindObjectOfType<HudController>().Blocker;

		slots[0].Button.onClick.Invoke();

		// The decline is shown within the click, with the failure reason's enum name as the text.
		Assert.True(dialogs.modalPanelObject.activeSelf);
		Assert.Equal(PurchaseFailureReason.PaymentDeclined.ToString(), dialogs.CenteredText.text);
		Assert.False(blocker.CanvasGroup.blocksRaycasts);
		// Twenty frames give any late grant time to appear before the unchanged shields are
		// checked.
		EngineLoop.RunFrames(20);
		Assert.Equal(shields, ServerUser().Shields);
		Assert.Equal(shields, Singleton<Cache>.Instance.User.Shields);
	}
}
