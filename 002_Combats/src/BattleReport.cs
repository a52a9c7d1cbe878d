using System;

/// <summary>
/// Wrapper for battle reports, which represent recent battles the user participated in.
/// </summary>
public class BattleReport
{
    private string mOpponentName;
    private int mOpponentLevel;
    private int mOpponentCups;
    private int mCupsLost;
    private int mGoldLost;
    private int mResult;
    private DateTime mTimestamp;
    private int mLocalScore;
    private int mVisitorScore;
    private string mOpponentLeague;
    private bool mIsVillageAttack;
    private bool mIsActive;
    private string mOpponentId;
    
    /// <summary>
    /// Instantiates a new battle report instance.
    /// </summary>
    /// <param name="opponentName">Name of the player the user battled against.</param>
    /// <param name="opponentLevel">Level of the player the user battled against.</param>
    /// <param name="opponentCups">Cups of the player the user battled against.</param>
    /// <param name="cupsLost">Amount of cups lost in the battle. Negative means won cups.</param>
    /// <param name="goldLost">Amount of gold lost in the battle.</param>
    /// <param name="result">Result of the battle.</param>
    /// <param name="timestamp">Time of the battle.</param>
    /// <param name="visitorScore">Score the player had at the end of the battle.</param>
    /// <param name="localScore">Score the opponent had at the end of the battle.</param>
    /// <param name="opponentLeague">Class of the user's opponent.</param>
    /// <param name="isVillageAttack">If <c>true</c> the battle was a village attack.</param>
    /// <param name="isActive">If <c>true</c> the battle was performed by the player.</param>
    /// <param name="opponentId">ID of the player the user battled against.</param>
    public BattleReport(
        string opponentName,
        int opponentLevel,
        int opponentCups,
        int cupsLost,
        int goldLost,
        int result,
        DateTime timestamp,
        int localScore,
        int visitorScore,
        string opponentLeague,
        bool isVillageAttack,
        bool isActive,
        string opponentId)
    {
        mOpponentName = opponentName;
        mOpponentLevel = opponentLevel;
        mOpponentCups = opponentCups;
        mCupsLost = cupsLost;
        mGoldLost = goldLost;
        mResult = result;
        mTimestamp = timestamp;
        mLocalScore = localScore;
        mVisitorScore = visitorScore;
        mOpponentLeague = opponentLeague;
        mIsVillageAttack = isVillageAttack;
        mIsActive = isActive;
        mOpponentId = opponentId;
    }
    
    /// <summary>
    /// Gets the opponent name.
    /// </summary>
    public string OpponentName
    {
        get
        {
            return mOpponentName;
        }
    }
    
    /// <summary>
    /// Gets the opponent level.
    /// </summary>
    public int OpponentLevel
    {
        get
        {
            return mOpponentLevel;
        }
    }
    
    /// <summary>
    /// Gets the opponent's cup count.
    /// </summary>
    public int OpponentCups
    {
        get
        {
            return mOpponentCups;
        }
    }
    
    /// <summary>
    /// Gets the amount of cups lost.
    /// </summary>
    public int CupsLost
    {
        get
        {
            return mCupsLost;
        }
    }
    
    /// <summary>
    /// Gets the amount of gold lost.
    /// </summary>
    public int GoldLost
    {
        get
        {
            return mGoldLost;
        }
    }
    
    /// <summary>
    /// Gets the attack result.
    /// </summary>
    public int Result
    {
        get
        {
            return mResult;
        }
    }
    
    /// <summary>
    /// Gets the report's timestamp.
    /// </summary>
    public DateTime Timestamp
    {
        get
        {
            return mTimestamp;
        }
    }
    
    /// <summary>
    /// Gets the local score.
    /// </summary>
    public int LocalScore
    {
        get
        {
            return mLocalScore;
        }
    }
    
    /// <summary>
    /// Gets the visitor score.
    /// </summary>
    public int VisitorScore
    {
        get
        {
            return mVisitorScore;
        }
    }
    
    /// <summary>
    /// Gets the opponent's league.
    /// </summary>
    public string OpponentLeague
    {
        get
        {
            return mOpponentLeague;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="BattleReport"/> is village attack.
    /// </summary>
    public bool IsVillageAttack
    {
        get
        {
            return mIsVillageAttack;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="BattleReport"/> is active.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return mIsActive;
        }
    }
    
    /// <summary>
    /// Gets the opponent's ID.
    /// </summary>
    public string OpponentId
    {
        get
        {
            return mOpponentId;
        }
    }
}
