/// <summary>
/// Wrapper to generate reports after speeding up constructions.
/// </summary>
public class BuildingTransaction
{
    private Building mBuilding;
    private int mShieldsSpent;
    
    /// <summary>
    /// Instantiates a building transaction instance.
    /// </summary>
    /// <param name="building">The sped up construction.</param>
    /// <param name="shieldsSpent">Amount of shields spent.</param>
    public BuildingTransaction(Building building, int shieldsSpent)
    {
        mBuilding = building;
        mShieldsSpent = shieldsSpent;
    }
    
    /// <summary>
    /// Gets the bulding which construction has been sped up.
    /// </summary>
    /// <value>The building.</value>
    public Building Building
    {
        get
        {
            return mBuilding;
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
