/*
 * Maps each fighter rank to a sell price read from sellPrice elements; the rank attribute is
 * parsed by TrainPlayers.ParseRank and the element text is the price.
 */
using System.Collections.Generic;
using System.Xml;

public class SellFighters : ConfigurationData
{
    private static readonly string SELL_PRICE = "sellPrice";
    private static readonly string RANK = "rank";

    private Dictionary<Rank,int> mRankPrices;

    public SellFighters(XmlDocument document)
    {
        LoadValuesFromXML(document);
    }

    #region ConfigurationData implementation

    public void LoadValuesFromXML(XmlDocument document)
    {
        mRankPrices = new Dictionary<Rank,int>();
        
        XmlNodeList sellPriceNodes = document.GetElementsByTagName(SELL_PRICE);
        foreach(XmlNode sellPriceNode in sellPriceNodes)
        {
            Rank rank = TrainPlayers.ParseRank(sellPriceNode.Attributes[RANK].Value);
            // int.Parse throws on non-numeric text, which aborts the whole load.
            int value = int.Parse(sellPriceNode.InnerText);
            // A repeated rank keeps its first price.
            if(!mRankPrices.ContainsKey(rank))
            {
                mRankPrices.Add(rank, value);
            }
        }
    }

    #endregion

    public int GetPrice(Rank rank)
    {
        // Ranks without a listed price sell for 0.
        int value = 0;
        if(mRankPrices.ContainsKey(rank))
        {
            value = mRankPrices[rank];
        }
        return value;

    }
}
