/*
 * Holds ranking tiers read from XML and indexes them both by label and in a sorted list, so
 * neighbouring tiers can be found. LoadValuesFromXML builds a RankingConfiguration from each
 * ranking element's id, name, cup bounds, end timestamp, margin and optional extra bonuses, keeps
 * only the first tier with each label, and then sorts the list. GetNext and GetPrevious find the
 * current tier by label and step one place along that sorted order. They return null at either end
 * or for an unknown tier.
 */
using System;
using System.Collections.Generic;
using System.Xml;


public class Rankings : ConfigurationData
{
    private static readonly string RANKING = "ranking";

    private static readonly string ID = "id";
    private static readonly string NAME = "name";
    private static readonly string MAX_CUPS = "cups_max";
    private static readonly string MIN_CUPS = "cups_min";
    private static readonly string END_TIMESTAMP = "t";
    private static readonly string THRESHOLD = "margin";
    private static readonly string EXTRA_TAG = "extra";
    private static readonly string SHIELDS_BONUS = "gems";
    private static readonly string GOLD_BONUS = "gold";
    private static readonly string SPECIAL_PRIZE = "prize";

    /// <summary>
    /// Lookup by label; the same instances also sit in mRankingsOrder.
    /// </summary>
    private Dictionary<string, RankingConfiguration> mRankings;
    /// <summary>
    /// The order produced by the final Sort defines what next and previous mean.
    /// </summary>
    private List<RankingConfiguration> mRankingsOrder;
    public Rankings(XmlDocument document)
    {
        LoadValuesFromXML(document);
    }
    #region Getters
    public RankingConfiguration GetRanking(string rankingLabel)
    {
        RankingConfiguration ret = null;
        if (mRankings.ContainsKey(rankingLabel))
        {
            ret = mRankings[rankingLabel];
        }
        return ret;
    }
    public RankingConfiguration GetRanking(RankingClass rankingClass, int rankingLevel)
    {
        RankingConfiguration ret = null;
        // Lookup succeeds only when the label built here equals the RankingLabel under which the
        // tier was stored.
        string rankingLabel = Ranking.RankingToString(rankingClass, rankingLevel);
        ret = GetRanking(rankingLabel);
        return ret;
    }

    public RankingConfiguration GetNext(RankingClass rankingClass, int rankingLevel)
    {
        RankingConfiguration ret = null;
        RankingConfiguration current = GetRanking(rankingClass, rankingLevel);
        if (current != null)
        {
            // current comes from mRankings, which holds the same instances that were added to this
            // list.
            int i = mRankingsOrder.IndexOf(current);
            if (i + 1 < mRankingsOrder.Count)
            {
                ret = mRankingsOrder[i + 1];
            }
        }
        return ret;
    }
    public RankingConfiguration GetPrevious(RankingClass rankingClass, int rankingLevel)
    {
        RankingConfiguration ret = null;
        RankingConfiguration current = GetRanking(rankingClass, rankingLevel);
        if (current != null)
        {
            int i = mRankingsOrder.IndexOf(current);
            if (i > 0)
            {
                ret = mRankingsOrder[i - 1];
            }
        }
        return ret;
    }
    #endregion
    public void LoadValuesFromXML(XmlDocument document)
    {
        mRankings = new Dictionary<string, RankingConfiguration>();
        mRankingsOrder = new List<RankingConfiguration>();

        XmlNodeList rankingNodes = document.GetElementsByTagName(RANKING);
        foreach (XmlNode rankingNode in rankingNodes)
        {
            RankingClass rankingClass;
            int level;
            Ranking.ParseClass(rankingNode.Attributes[ID].Value, out rankingClass, out level);
            // Every ranking needs an extra element; if it is missing, the SelectSingleNode calls
            // on it below throw.
            XmlNode extraTag = rankingNode.SelectSingleNode(EXTRA_TAG);
            // -1 marks an absent gold bonus; shields below use the same convention.
            int gold = -1;
            if (extraTag.SelectSingleNode(GOLD_BONUS) != null)
            {
                gold = int.Parse(extraTag.SelectSingleNode(GOLD_BONUS).InnerText);
            }
            int shields = -1;
            if (extraTag.SelectSingleNode(SHIELDS_BONUS) != null)
            {
                shields = int.Parse(extraTag.SelectSingleNode(SHIELDS_BONUS).InnerText);
            }
            XmlNode specialPrizeTag;
            string specialPrizeId = null;
            // An empty prize element is treated like a missing one, so the id stays null.
            if ((specialPrizeTag = extraTag.SelectSingleNode(SPECIAL_PRIZE)) != null && !string.IsNullOrEmpty(specialPrizeTag.InnerText))
            {
                specialPrizeId = specialPrizeTag.InnerText;
            }

            // name, cups_max, cups_min, t and margin are required children; int.Parse throws on
            // missing or non-numeric values, which aborts the load. t is converted through
            // TimeUtils.UnixTimeStampToDateTime.
            RankingConfiguration newRanking = new RankingConfiguration(rankingClass, level,
                rankingNode.SelectSingleNode(NAME).InnerText, int.Parse(rankingNode.SelectSingleNode(MAX_CUPS).InnerText),
                int.Parse(rankingNode.SelectSingleNode(MIN_CUPS).InnerText),
                TimeUtils.UnixTimeStampToDateTime(int.Parse(rankingNode.SelectSingleNode(END_TIMESTAMP).InnerText)),
                int.Parse(rankingNode.SelectSingleNode(THRESHOLD).InnerText),
                shields, gold, specialPrizeId);
            
            // A later ranking whose label was already seen is dropped from both collections, so
            // the first occurrence wins.
            if (!mRankings.ContainsKey(newRanking.RankingLabel))
            {
                mRankings.Add(newRanking.RankingLabel, newRanking);
                mRankingsOrder.Add(newRanking);
            }
                
        }
        // Sorting after every tier is added, using RankingConfiguration's default comparison, sets
        // the order that GetNext and GetPrevious walk.
        mRankingsOrder.Sort();
    }
}
