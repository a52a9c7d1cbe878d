/// <summary>
/// Definition of the data of a hero.
/// </summary>
public class HeroDefinition
{
    private string mID;
    private bool mExcluded;
    private int mUnlockLevel;
    private HeroTier mTier;
    private string mName;
    private Rank mRank;
    private int mHealth;
    private int mSpeed;
    private int mAttack;
    private int mDefense;

    private HeroesQuarryCurrency mCurrency;
    private int mPrice;
    private int mShieldsCost;
    private int mGoldCost;

    private const string TOP_TIER = "up";
    private const string MIDDLE_TIER = "mid";
    private const string BOTTOM_TIER = "down";
    private const string GOLD = "gold";
    private const string SHIELDS = "shields";

    /// <summary>
    /// Instantiates a hero definition instance.
    /// </summary>
    /// <param name="id">ID of the hero.</param>
    /// <param name="excluded">If <c>true</c>, this hero is excluded from battles.</param>
    /// <param name="unlockLevel">Level required for the user to unlock this hero.</param>
    /// <param name="tier">Tier this hero is in.</param>
    /// <param name="name">Name of this hero.</param>
    /// <param name="rank">Initial rank this hero has.</param>
    /// <param name="health">Initial health this hero has.</param>
    /// <param name="speed">Initial speed this hero has.</param>
    /// <param name="attack">Initial attack this hero has.</param>
    /// <param name="defense">Initial defense this hero has.</param>
    /// <param name="currency">Currency in which this hero can be bought in the pool.</param>
    /// <param name="price">Price of this hero in the pool.</param>
    /// <param name="shieldsCost">Amount of shields that the user has to pay to buy this hero.</param>
    /// <param name="goldCost">Amount of gold that the user has to pay to buy this hero.</param>
    public HeroDefinition(string id, bool excluded, int unlockLevel, HeroTier tier, string name, Rank rank, int health, int speed, int attack, int defense, HeroesQuarryCurrency currency, int price, int shieldsCost, int goldCost)
    {
        mID = id;
        mExcluded = excluded;
        mUnlockLevel = unlockLevel;
        mTier = tier;
        mName = name;
        mRank = rank;
        mHealth = health;
        mSpeed = speed;
        mAttack = attack;
        mDefense = defense;

        mCurrency = currency;
        mPrice = price;
        mShieldsCost = shieldsCost;
        mGoldCost = goldCost;
    }
    
    /// <summary>
    /// Gets the identifier.
    /// </summary>
    public string ID
    {
        get
        {
            return mID;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="HeroDefinition"/> is excluded.
    /// </summary>
    public bool Excluded
    {
        get
        {
            return mExcluded;
        }
    }

    /// <summary>
    /// Gets the level required to unlock this hero.
    /// </summary>
    public int UnlockLevel
    {
        get
        {
            return mUnlockLevel;
        }
    }
    
    /// <summary>
    /// Gets the tier this hero is in.
    /// </summary>
    public HeroTier Tier
    {
        get
        {
            return mTier;
        }
    }
    
    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name
    {
        get
        {
            return mName;
        }
    }
    
    /// <summary>
    /// Gets the initial rank.
    /// </summary>
    public Rank Rank
    {
        get
        {
            return mRank;
        }
    }

    /// <summary>
    /// Gets the initial health.
    /// </summary>
    public int Health
    {
        get
        {
            return mHealth;
        }
    }

    /// <summary>
    /// Gets the initial speed.
    /// </summary>
    public int Speed
    {
        get
        {
            return mSpeed;
        }
    }
    
    /// <summary>
    /// Gets the initial attack.
    /// </summary>
    public int Attack
    {
        get
        {
            return mAttack;
        }
    }
    
    /// <summary>
    /// Gets the initial defense.
    /// </summary>
    public int Defense
    {
        get
        {
            return mDefense;
        }
    }

    /// <summary>
    /// Gets the currency in which this hero can be bought in the pool.
    /// </summary>
    public HeroesQuarryCurrency Currency
    {
        get
        {
            return mCurrency;
        }
    }
    
    /// <summary>
    /// Gets the hero's price in the pool.
    /// </summary>
    public int Price
    {
        get
        {
            return mPrice;
        }
    }

    /// <summary>
    /// Gets the amount of shields the user has to pay to buy this hero.
    /// </summary>
    public int ShieldsCost
    {
        get
        {
            return mShieldsCost;
        }
    }

    /// <summary>
    /// Gets the amount of gold the user has to pay to buy this hero.
    /// </summary>
    public int GoldCost
    {
        get
        {
            return mGoldCost;
        }
    }

    /// <summary>
    /// Parses the specified currency and turns it into an <c>HeroesQuarryCurrency</c> enum.
    /// </summary>
    /// <param name="currency">Currency in string representation.</param>
    /// <returns>The currency.</returns>
    public static HeroesQuarryCurrency ParseCurrency(string currency)
    {
        HeroesQuarryCurrency result;

        switch (currency)
        {
            case GOLD:
		        result = HeroesQuarryCurrency.Gold;
                break;
            case SHIELDS:
            default:
		        result = HeroesQuarryCurrency.Shields;
                break;
        }

        return result;
    }

    /// <summary>
    /// Parses the specified tier and turns it into an <c>HeroTier</c> enum.
    /// </summary>
    /// <param name="tier">Tier in string representation.</param>
    public static HeroTier ParseTier(string tier)
    {
        HeroTier result;
        switch (tier)
        {
            case TOP_TIER:
            default:
                result = HeroTier.Top;
                break;
            case MIDDLE_TIER:
                result = HeroTier.Middle;
                break;
            case BOTTOM_TIER:
                result = HeroTier.Bottom;
                break;
        }

        return result;
    }
}
