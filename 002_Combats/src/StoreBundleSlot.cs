/*
 * Shows one shield bundle in the shop with its title, shield count, price, a scaled illustration
 * and a promo banner, and raises OnBundleSelected with that bundle when touched. One Init uses the
 * bundle's own localization key and price; the other uses the store product's localized title and
 * price string.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoreBundleSlot : MonoBehaviour {
	public static readonly float ILLUSTRATION_MAX_HEIGHT		= 220f;
	/// <summary>
	/// Illustration heights are scaled so that a sprite this tall is shown at
	/// ILLUSTRATION_MAX_HEIGHT.
	/// </summary>
	public static readonly float ILLUSTRATION_HEIGHT_REFERENCE	= 369f;

	public StoreEvent OnBundleSelected;

	public ShieldsBundleIllustrationData	illustrationData;
	public Button	Button;
	public Text		Title;
	public Text		ShieldsAmount;
	public Text		Price;
	public Image	Illustration;
	public RectTransform	IllustrationTransform;
	public Image	PromoBanner2x1;

	private StoreBundle mBundle;
	public	StoreBundle	Bundle { get { return mBundle; } }

	public void Init(StoreBundle bundle) {
		var localization	= Singleton<Configuration>.Instance.Localization;
		mBundle				= bundle;
		Title.text			= localization.GetText(bundle.Title);
		ShieldsAmount.text	= bundle.ShieldsAmount.ToString();
		Price.text			= bundle.Price.ToString();

		SetImage(Illustration, bundle.SpriteName);

		Button.interactable = bundle.Enabled;

		ShowPromoImage();
	}

	public void Init(Product product, StoreBundle bundle) {
		string title				= product.metadata.localizedTitle;
		mBundle						= bundle;
		// The title is cut at the first " (", so "Big Pack (Game)" becomes "Big Pack"; if there is
		// no " (", the Title text is left as it was.
		int indexOfApp				= title.IndexOf(" (");

		if(indexOfApp != -1) {
			Title.text					= title.Substring(0, indexOfApp);	
		}

		ShieldsAmount.text		= bundle.ShieldsAmount.ToString();
		Price.text				= product.metadata.localizedPriceString;

		SetImage(Illustration, bundle.SpriteName);

		// The button works only if the bundle is enabled and the store reports the product as
		// purchasable.
		Button.interactable		= bundle.Enabled && product.availableToPurchase;

		ShowPromoImage();
	}

	public void OnTouched() {
		if(OnBundleSelected != null) {
			OnBundleSelected(mBundle);
		}
	}

	private void SetImage(Image image, string spriteName) {
		Sprite sprite					= illustrationData.GetSprite(spriteName);

		if(sprite != null) {
			image.overrideSprite			= sprite;
			float height					= CalculateIllustrationHeight(sprite);

			IllustrationTransform.sizeDelta = new Vector2(IllustrationTransform.sizeDelta.x, height);
		}
	}

	private float CalculateIllustrationHeight(Sprite sprite) {
		float result;
		float height	= sprite.rect.height;

		// A 369 px sprite gets a height of 220, and a 184.5 px sprite gets 110; the width is left
		// unchanged.
		result			= height / StoreBundleSlot.ILLUSTRATION_HEIGHT_REFERENCE * StoreBundleSlot.ILLUSTRATION_MAX_HEIGHT;
		return result;
	}

	private void ShowPromoImage() {
		// The banner shows only while the cache's promo campaign is DoubleShields_2x1.
		PromoBanner2x1.gameObject.SetActive(Singleton<Cache>.Instance.Promo.Campaign == PromoCampaign.DoubleShields_2x1);
	}
}
