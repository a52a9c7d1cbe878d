/// <summary>
/// Wrapper to generate reports after hiring a hero from the pool.
/// </summary>
public class HeroTransaction
{
    private Fighter mHero;
    private Fighter mFighter;
    private int mShieldsSpent;
    private int mGoldSpent;
    
    /// <summary>
    /// Instantiates a hero transaction instance.
    /// </summary>
    /// <param name="hero">Hiring hero.</param>
    /// <param name="fighter">Hired fighter.</param>
    /// <param name="shieldsSpent">Amount of shields spent.</param>
    /// <param name="goldSpent">Amount of gold spent.</param>
    public HeroTransaction(Fighter hero, Fighter fighter, int shieldsSpent, int goldSpent)
    {
        mHero = hero;
        mFighter = fighter;
        mShieldsSpent = shieldsSpent;
        mGoldSpent = goldSpent;
    }
    
    /// <summary>
    /// Gets the hero who did the hiring.
    /// </summary>
    /// <value>The hero.</value>
    public Fighter Hero
    {
        get
        {
            return mHero;
        }
    }
    
    /// <summary>
    /// Gets the fighter who has been hired.
    /// </summary>
    /// <value>The fighter sold.</value>
    public Fighter FighterSold
    {
        get
        {
            return mFighter;
        }
    }
    
    /// <summary>
    /// Gets the amount of shields spent.
    /// </summary>
    /// <value>The shields spent.</value>
    public int ShieldsSpent
    {
        get
        {
            return mShieldsSpent;
        }
    }
    
    /// <summary>
    /// Gets the amount of gold spent.
    /// </summary>
    /// <value>The gold spent.</value>
    public int GoldSpent
    {
        get
        {
            return mGoldSpent;
        }
    }
}
