/// <summary>
/// Wrapper for promo campaigns web URLs.
/// promoURL properties to allow us to change our promo without having to
/// update the client. We will be using the web URL for this.  When the web URL
/// of a promo campaign changes, we have acces to information related to a new
/// promotion.
/// </summary>
public class Promo
{
    private string mUrl;
    private PromoCampaign mCampaign;
    
    /// <summary>
    /// Instantiates a promo instance.
    /// </summary>
    /// <param name="url">URL of the promotion campaign.</param>
    /// <param name="campaign">Campaign.</param>
	public Promo(string url, PromoCampaign campaign)
    {
        mUrl = url;
        mCampaign = campaign;
    }
    
    /// <summary>
    /// Gets the URL.
    /// </summary>
    public string Url
    {
        get
        {
            return mUrl;
        }
    }
    
    /// <summary>
    /// Gets the campaign.
    /// </summary>
    public PromoCampaign Campaign
    {
        get
        {
            return mCampaign;
        }
    }
}
