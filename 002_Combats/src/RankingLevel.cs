/*
 * Holds one ranking level as a value: its class, its level number and the cup range given to it.
 * All are set once in the constructor and exposed through read-only properties.
 */
using UnityEngine;

public class RankingLevel {
    RankingClass mRankingClass;
    int mLevel;
    int mMinCups;
    int mMaxCups;

    public RankingLevel(RankingClass rankingClass, int level, int minCups, int maxCups)
    {
        mRankingClass = rankingClass;
        mLevel = level;
        mMinCups = minCups;
        mMaxCups = maxCups;
    }

    public RankingClass RankingClass
    {
        get
        {
            return mRankingClass;
        }
    }

    public int Level
    {
        get
        {
            return mLevel;
        }
    }

    public int MinCups
    {
        get
        {
            return mMinCups;
        }
    }

    public int MaxCups
    {
        get
        {
            return mMaxCups;
        }
    }
}
