/*
 * A validated purchase: the product bought and the shields it gave.
 */
public class ShieldsTransaction
{
	private string mProductID;
	private int mShieldsBought;

	public ShieldsTransaction(string productID, int shieldsBought)
	{
		mProductID = productID;
		mShieldsBought = shieldsBought;
	}

	public int ShieldsBought { get { return mShieldsBought; } }
}
