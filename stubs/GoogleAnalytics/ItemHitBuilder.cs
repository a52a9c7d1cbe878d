// Stand-in for Google Analytics for Unity: an item hit; it reads itself out for the log.
public class ItemHitBuilder
{
	private string mTransactionID;
	private string mName;
	private string mSKU;
	private double mPrice;
	private string mCurrencyCode;
	private long mQuantity;

	public ItemHitBuilder SetTransactionID(string transactionID)
	{
		mTransactionID = transactionID;
		return this;
	}

	public ItemHitBuilder SetName(string name)
	{
		mName = name;
		return this;
	}

	public ItemHitBuilder SetSKU(string sku)
	{
		mSKU = sku;
		return this;
	}

	public ItemHitBuilder SetPrice(double price)
	{
		mPrice = price;
		return this;
	}

	public ItemHitBuilder SetCurrencyCode(string currencyCode)
	{
		mCurrencyCode = currencyCode;
		return this;
	}

	public ItemHitBuilder SetQuantity(long quantity)
	{
		mQuantity = quantity;
		return this;
	}

	public override string ToString()
	{
		return "item: transaction=" + mTransactionID + " name=" + mName + " sku=" + mSKU + " price=" + mPrice + " currency=" + mCurrencyCode + " quantity=" + mQuantity;
	}
}
