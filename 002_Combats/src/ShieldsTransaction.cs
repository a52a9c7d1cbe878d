/*
 * A validated purchase: the product bought and the shields it gave.
 */
public class ShieldsTransaction
{
	private int mShieldsBought;

	public ShieldsTransaction(string productID, int shieldsBought)
	{
		mShieldsBought = shieldsBought;
	}

	public int ShieldsBought { get { return mShieldsBought; } }
}
