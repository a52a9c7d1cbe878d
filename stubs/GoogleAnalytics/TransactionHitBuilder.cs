// Stand-in for Google Analytics for Unity: a transaction hit; it reads itself out for the log.
public class TransactionHitBuilder
{
	private string mTransactionID;
	private string mAffiliation;
	private double mRevenue;
	private string mCurrencyCode;

	public TransactionHitBuilder SetTransactionID(string transactionID)
	{
		mTransactionID = transactionID;
		return this;
	}

	public TransactionHitBuilder SetAffiliation(string affiliation)
	{
		mAffiliation = affiliation;
		return this;
	}

	public TransactionHitBuilder SetRevenue(double revenue)
	{
		mRevenue = revenue;
		return this;
	}

	public TransactionHitBuilder SetCurrencyCode(string currencyCode)
	{
		mCurrencyCode = currencyCode;
		return this;
	}

	public override string ToString()
	{
		return "transaction: id=" + mTransactionID + " affiliation=" + mAffiliation + " revenue=" + mRevenue + " currency=" + mCurrencyCode;
	}
}
