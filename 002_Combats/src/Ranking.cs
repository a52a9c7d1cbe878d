using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public struct RankingEntry
{
    public string UserName;
    public int Cups;
    public bool IsActive;
    public string IdUser;

    public RankingEntry(string userName, int cups, bool isActive, string  idUser)
    {
        UserName = userName;
        Cups = cups;
        IsActive = isActive;
        IdUser = idUser;
    }
}

/// <summary>
/// Wrapper for the data of the ranking, which is the information about the top players.
/// </summary>
public class Ranking
{
    public const string UNKNOWN = "U";
    public const string BRONZE = "B";
    public const string SILVER = "S";
    public const string GOLD = "G";
    public const string CHAMPIONS = "CH";

    private int mGold;
    private int mShields;
    private string mPrizeText;
    private RankingClass mRankingClass;
    private int mRankingLevel;
    private string mRankingName;
    private int mUserPositionInRanking;
    private DateTime mTimestamp;
    private List<RankingEntry> mUsers;

    /// <summary>
    /// Instantiates an instance of a ranking wrapper.
    /// </summary>
    /// <param name="gold">Amount of gold the user would get by ending up in the battle in his current placement.</param>
    /// <param name="shields">Amount of shields the user would get by ending up in the battle in his current placement.</param>
    /// <param name="prizeText">Description of the prize the user will get depending on his final position.</param>
    /// <param name="rankingClass">Class of the user's ranking.</param>
    /// <param name="rankingLevel">Level of the user's ranking.</param>
    /// <param name="rankingName">Name of the user's ranking.</param>
    /// <param name="userPositionInRanking">Position of the user in his ranking.</param>
    /// <param name="timestamp">Time when this ranking instance was created locally.</param>
    /// <param name="users">List of users in this ranking.</param>
    public Ranking(
        int gold,
        int shields,
        string prizeText,
        RankingClass rankingClass,
        int rankingLevel,
        string rankingName,
        int userPositionInRanking,
        DateTime timestamp,
        List<RankingEntry> users)
    {
        mGold = gold;
        mShields = shields;
        mPrizeText = prizeText;
        mRankingClass = rankingClass;
        mRankingLevel = rankingLevel;
        mRankingName = rankingName;
        mUserPositionInRanking = userPositionInRanking;
        mTimestamp = timestamp;
        mUsers = users;
    }
    
    /// <summary>
    /// Gets the gold of this <see cref="Ranking"/>.
    /// </summary>
    public int Gold
    {
        get
        {
            return mGold;
        }
    }
    
    /// <summary>
    /// Gets the shields of this <see cref="Ranking"/>.
    /// </summary>
    public int Shields
    {
        get
        {
            return mShields;
        }
    }
    
    /// <summary>
    /// Gets the prize text of this <see cref="Ranking"/>.
    /// </summary>
    public string PrizeText
    {
        get
        {
            return mPrizeText;
        }
    }
    
    /// <summary>
    /// Gets the name of this <see cref="Ranking"/>.
    /// </summary>
    public string RankingName
    {
        get
        {
            return mRankingName;
        }
    }
    
    /// <summary>
    /// Gets the class of this <see cref="Ranking"/>.
    /// </summary>
    public RankingClass RankingClass
    {
        get
        {
            return mRankingClass;
        }
    }
    
    /// <summary>
    /// Gets the level of this <see cref="Ranking"/>.
    /// </summary>
    public int RankingLevel
    {
        get
        {
            return mRankingLevel;
        }
    }

    /// <summary>
    /// Gets the user's position in this <see cref="Ranking"/>.
    /// </summary>
    public int UserPositionInRanking
    {
        get
        {
            return mUserPositionInRanking;
        }
    }

    /// <summary>
    /// Gets the timestamp of this <see cref="Ranking"/>.
    /// </summary>
    public DateTime Timestamp
    {
        get
        {
            return mTimestamp;
        }
    }

    /// <summary>
    /// Gets the list of users in this ranking.
    /// </summary>
    public List<RankingEntry> Users
    {
        get
        {
            return new List<RankingEntry>(mUsers);
        }
    }

    /// <summary>
    /// Parses the backend class string to its equivalent RankingClass and ranking level.
    /// </summary>
    /// <param name="backendClass">Backend class.</param>
    /// <param name="rankingClass">Ranking class.</param>
    /// <param name="rankingLevel">Ranking level.</param>
    public static void ParseClass(string backendClass, out RankingClass rankingClass, out int rankingLevel)
    {
        rankingLevel = 0;
        rankingClass = RankingClass.Unknown;
        
        if(!string.IsNullOrEmpty(backendClass))
        {
            Regex regex = new Regex(@"(?<Alpha>[a-zA-Z]*)(?<Numeric>[0-9]*)");
            Match match = regex.Match(backendClass);
                
            string classLetters = match.Groups["Alpha"].Value;
            string classNumber = match.Groups["Numeric"].Value;
            
            if (!string.IsNullOrEmpty(classLetters))
            {
                rankingClass = ParseRankingClass(classLetters);
            }
	
            if (!string.IsNullOrEmpty(classNumber))
            {
                int.TryParse(classNumber, out rankingLevel);
            }
        }
    }

    /// <summary>
    /// Turns the class and the level of this ranking into a single string.
    /// </summary>
    /// <returns>The ranking to string.</returns>
    public static string RankingToString(RankingClass rankingClass, int rankingLevel)
    {
        string backendClass = string.Empty;
        
        switch (rankingClass)
        {
            case RankingClass.Unknown:
                backendClass = UNKNOWN;
                break;
            case RankingClass.Bronze:
                backendClass = BRONZE;
                break;
            case RankingClass.Silver:
                backendClass = SILVER;
                break;
            case RankingClass.Gold:
                backendClass = GOLD;
                break;
            case RankingClass.Champions:
                backendClass = CHAMPIONS;
                break;
        }

        backendClass += rankingLevel;

        return backendClass;
    }
    
    /// <summary>
    /// Parses the specified class and turns it into a <c>RankingClass</c> enum.
    /// </summary>
    /// <param name="rankingClass">Class in string representation.</param>
    /// <returns>The class.</returns>
    private static RankingClass ParseRankingClass(string rankingClass)
    {
        RankingClass result;

        switch (rankingClass)
        {
            case UNKNOWN:
            default:
                result = RankingClass.Unknown;
                break;
            case BRONZE:
                result = RankingClass.Bronze;
                break;
            case SILVER:
                result = RankingClass.Silver;
                break;
            case GOLD:
                result = RankingClass.Gold;
                break;
            case CHAMPIONS:
                result = RankingClass.Champions;
                break;
        }

        return result;
    }
}
