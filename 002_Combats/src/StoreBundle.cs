/*
 * A shields bundle of the shop, as the server lists it.
 */
public class StoreBundle
{
	private bool mEnabled;
	private string mTitle;
	private float mPrice;
	private string mPurchaseID;
	private int mShieldsAmount;
	private string mSpriteName;

	public StoreBundle(bool enabled, string description, string title, float price, string os, string id, int shieldsAmount, string spriteName)
	{
		mEnabled = enabled;
		mTitle = title;
		mPrice = price;
		mPurchaseID = id;
		mShieldsAmount = shieldsAmount;
		mSpriteName = spriteName;
	}

	public bool Enabled { get { return mEnabled; } }

	/// <summary>
	/// Localisation id of the bundle's title.
	/// </summary>
	public string Title { get { return mTitle; } }

	public float Price { get { return mPrice; } }

	/// <summary>
	/// The store's product id.
	/// </summary>
	public string PurchaseID { get { return mPurchaseID; } }

	public int ShieldsAmount { get { return mShieldsAmount; } }

	public string SpriteName { get { return mSpriteName; } }
}
