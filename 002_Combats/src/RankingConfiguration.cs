using System;

/// <summary>
/// One league of the Rankings document. Leagues sort from the lowest to the highest by the cups
/// they start at.
/// </summary>
public class RankingConfiguration : IComparable<RankingConfiguration>
{
	private RankingClass mRankingClass;
	private int mRankingLevel;
	private string mRankingLabel;
	private int mMaxCups;
	private int mMinCups;

	/// <remarks>The name, end time, margin and prizes are read by no caller, so they are not kept.</remarks>
	public RankingConfiguration(RankingClass rankingClass, int level, string name, int maxCups, int minCups, DateTime endTime,
		int threshold, int shields, int gold, string specialPrizeId)
	{
		mRankingClass = rankingClass;
		mRankingLevel = level;
		mRankingLabel = Ranking.RankingToString(rankingClass, level);
		mMaxCups = maxCups;
		mMinCups = minCups;
	}

	public RankingClass RankingClass { get { return mRankingClass; } }
	public int RankingLevel { get { return mRankingLevel; } }
	public string RankingLabel { get { return mRankingLabel; } }
	public int MaxCups { get { return mMaxCups; } }
	public int MinCups { get { return mMinCups; } }

	public int CompareTo(RankingConfiguration other)
	{
		return mMinCups.CompareTo(other.mMinCups);
	}
}
