/// <summary>
/// Wrapper to generate reports after speeding up the training of a fighter.
/// </summary>
public class FighterTransaction
{
    private Fighter mFighter;
    private int mShieldsSpent;
    
    /// <summary>
    /// Instantiates a fighter transaction instance.
    /// </summary>
    /// <param name="fighter">Fighter whose training was sped up.</param>
    /// <param name="shieldsSpent">Amount of shields spent.</param>
    public FighterTransaction(Fighter fighter, int shieldsSpent)
    {
        mFighter = fighter;
        mShieldsSpent = shieldsSpent;
    }
    
    /// <summary>
    /// Gets the fighter which training has been sped up.
    /// </summary>
    /// <value>The fighter.</value>
    public Fighter Fighter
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
}
