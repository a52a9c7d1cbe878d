/*
 * Loads training rules from an XML document and answers queries about them: costs per attribute
 * and level, the rank a level falls into, and how far an attribute can be trained at a given
 * stadium level. The constructor runs LoadValuesFromXML, which reads the first classes, costs and
 * requirements elements into three tables that the query methods then read. The rank table is
 * keyed by the classes value plus one. Cost lists are padded at the front so that the index equals
 * the level. Stadium requirements keep document order. TrainingCap combines the requirement list
 * with the rank table to turn a stadium level into a level cap.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

public class TrainPlayers : ConfigurationData
{
    public const string ATTACK = "Attack";
    public const string DEFENSE = "Defense";
    public const string SPEED = "Speed";
    /// <summary>
    /// AttributeToString returns this for Health, but ParseAttribute never compares against it,
    /// because any string other than the three constants above already maps to Health.
    /// </summary>
    public const string HEALTH = "healh";

    public static readonly string CLASSES = "classes";
    public static readonly string COSTS = "costs";
    public static readonly string REQUIREMENTS = "requirements";

    public static readonly string ID = "id";
    public static readonly string LEVEL = "level";

    /// <summary>
    /// Maps the level read from classes, plus one, to the rank that starts there; GetRank and
    /// TrainingCap read it.
    /// </summary>
    protected Dictionary<int, Rank> mRankMinLevels;
    /// <summary>
    /// For each attribute, one cost per level with index equal to level; levels before the
    /// attribute's first entry hold empty costs.
    /// </summary>
    protected Dictionary<Attribute, List<TrainingCost>> mTrainingCosts;
    /// <summary>
    /// Rank and stadium level pairs in the order of the requirements element.
    /// </summary>
    protected List<TrainingRequirement> mStadiumLevelRequired;

    protected struct TrainingRequirement
    {
        public Rank rank;
        public int stadiumLevelRequired;

        public TrainingRequirement(Rank rank, int stadiumLevelRequired)
        {
            this.rank = rank;
            this.stadiumLevelRequired = stadiumLevelRequired;
        }
    }
    /// <summary>
    /// Loading happens here, so an instance is usable once constructed; an override of
    /// LoadValuesFromXML in a subclass runs before that subclass's constructor body.
    /// </summary>
    public TrainPlayers(XmlDocument document)
    {
        LoadValuesFromXML(document);
    }

    /// <summary>
    /// Each maximum is the length of that attribute's cost list, padding included, or 0 when the
    /// attribute has no costs.
    /// </summary>
    public int MaxAttackLevel { get { return MaxAttributeLevel(Attribute.Attack); } }
    public int MaxDefenseLevel { get { return MaxAttributeLevel(Attribute.Defense); } }
    public int MaxSpeedLevel { get { return MaxAttributeLevel(Attribute.Speed); } }
    public int MaxHealth { get { return MaxAttributeLevel(Attribute.Health); } }
   

    /// <summary>
    /// Accepts D, C, B and A in either case; any other text gives Rank.Unknown.
    /// </summary>
    public static Rank ParseRank(string rank)
    {
        Rank result;

        switch (rank)
        {
            case "D": case "d": result = Rank.D; break;
            case "C": case "c": result = Rank.C; break;
            case "B": case "b": result = Rank.B; break;
            case "A": case "a": result = Rank.A; break;
            default: result = Rank.Unknown; break;
        }

        return result;
    }

    /// <summary>
    /// Matching is case-sensitive, and anything other than the three constants becomes Health, so
    /// an unknown id is read as Health rather than rejected.
    /// </summary>
    public static Attribute ParseAttribute(string attribute)
    {
        Attribute result;

        switch (attribute)
        {
            case ATTACK: result = Attribute.Attack; break;
            case DEFENSE: result = Attribute.Defense; break;
            case SPEED: result = Attribute.Speed; break;
            default: result = Attribute.Health; break;
        }

        return result;
    }

    public static string AttributeToString(Attribute attribute)
    {
        string result;

        switch (attribute)
        {
            case Attribute.Attack: result = ATTACK; break;
            case Attribute.Defense: result = DEFENSE; break;
            case Attribute.Speed: result = SPEED; break;
            default: result = HEALTH; break;
        }

        return result;
    }

    /// <summary>
    /// Uses the first classes, costs and requirements elements; if one is absent, Item(0) yields
    /// null and the extraction that walks it fails. Calling this again replaces all three tables.
    /// </summary>
    public virtual void LoadValuesFromXML(XmlDocument document)
    {
        mRankMinLevels = new Dictionary<int, Rank>();
        mTrainingCosts = new Dictionary<Attribute, List<TrainingCost>>();

        mRankMinLevels = ExtractRankMinLevels(document.GetElementsByTagName(CLASSES).Item(0));
        mTrainingCosts= ExtractTrainingCosts(document.GetElementsByTagName(COSTS).Item(0));
        mStadiumLevelRequired = ExtractStadiumLevelRequired(document.GetElementsByTagName(REQUIREMENTS).Item(0));
    }

    /// <summary>
    /// Returns null when the attribute has no costs or level is at or past the list length. Because
    /// of the front padding, Cost(a, 0) for an attribute first listed at level 2 returns an empty
    /// cost.
    /// </summary>
    public TrainingCost Cost(Attribute attribute, int level)
    {
        TrainingCost result = null;

        if (mTrainingCosts.ContainsKey(attribute) && mTrainingCosts[attribute].Count > level)
        {
            result = mTrainingCosts[attribute][level];
        }

        return result;
    }

    /// <summary>
    /// Counts upward from 0 and tallies each key it finds, so the loop ends once every key has been
    /// seen or at the first key above level. The result is the rank of the largest key not above
    /// level. Example: classes D=0, C=4, B=9 give keys 1, 5 and 10; GetRank(6) takes D at 1, C at
    /// 5, stops at 10 and returns C, while GetRank(0) stops at key 1 and returns Unknown.
    /// </summary>
    public Rank GetRank(int level)
    {
        Rank result = Rank.Unknown;

        bool loopStop = false;
        int count = 0;
        int i = 0;

        while (!loopStop && count < mRankMinLevels.Count)
        {
            if (mRankMinLevels.ContainsKey(i))
            {
                if (level >= i)
                {
                    result = mRankMinLevels[i];
                }
                else
                {
                    loopStop = true;
                }

                count++;
            }

            i++;
        }

        return result;
    }

    public int MaxAttributeLevel(Attribute attribute)
    {
        int result = 0;

        if (mTrainingCosts.ContainsKey(attribute))
        {
            result = mTrainingCosts[attribute].Count;
        }

        return result;
    }

    /// <summary>
    /// Scans the requirements in document order; the first one needing more than stadiumLevel names
    /// the rank still locked. With no such entry the cap is the attribute's full list length.
    /// Otherwise it is that rank's key minus one, which is the raw classes value, the last level
    /// before that rank. Example: requirements C=3, B=6 and classes B=9 with stadiumLevel 4 stop at
    /// B and return 9. A rank absent from classes leaves 0, and if a rank has several keys, the
    /// last one the enumeration reaches wins.
    /// </summary>
    public int TrainingCap(Attribute attribute, int stadiumLevel)
    {
        int result = 0;
        Rank rankRequired = Rank.Unknown;

        bool loopStop = false;
        int i = 0;

        while (!loopStop && i < mStadiumLevelRequired.Count)
        {
            TrainingRequirement requirement = mStadiumLevelRequired[i];

            if (requirement.stadiumLevelRequired > stadiumLevel)
            {
                rankRequired = requirement.rank;
                loopStop = true;
            }

            i++;
        }

        if (rankRequired == Rank.Unknown)
        { 
            result = MaxAttributeLevel(attribute);
        }
        else
        {
            foreach (KeyValuePair<int, Rank> entry in mRankMinLevels)
            {
                if (entry.Value == rankRequired)
                {
                    result = entry.Key - 1;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// List.Find returns the default struct when no pair matches, so a rank with no requirement
    /// gives 0; with duplicates, the first in document order is used.
    /// </summary>
    public int StadiumLevelRequired(Rank rank)
    {
        int result = mStadiumLevelRequired.Find(x => x.rank == rank).stadiumLevelRequired;

        return result;
    }

    /// <summary>
    /// Each child's id gives the rank and its text gives the level. One is added before the level
    /// becomes the key, and TrainingCap subtracts it again. When two ranks share a key, the first
    /// one read is kept.
    /// </summary>
    protected Dictionary<int, Rank> ExtractRankMinLevels(XmlNode ranks)
    {
        Dictionary<int, Rank> result = new Dictionary<int, Rank>();
           
        foreach (XmlNode rankObj in ranks)
        {
            Rank rank = ParseRank(rankObj.Attributes[ID].Value);
            int level = int.Parse(rankObj.InnerText) + 1;

            if (!result.ContainsKey(level))
            {
                result.Add(level, rank);
            }
        }

        return result;
    }

    /// <summary>
    /// Level nodes are processed in ascending order, so firstOccurrences records each attribute's
    /// lowest level. Each attribute node appends one TrainingCost, built from resource id and
    /// amount pairs, and a repeated resource keeps its first amount.
    /// </summary>
    protected Dictionary<Attribute, List<TrainingCost>> ExtractTrainingCosts(XmlNode costs)
    {
        Dictionary<Attribute, List<TrainingCost>> result = new Dictionary<Attribute, List<TrainingCost>>();
        Dictionary<Attribute, int> firstOccurrences = new Dictionary<Attribute, int>();

        List<XmlNode> orderCosts = OrderCostNodes(costs.ChildNodes);

        foreach (XmlNode levelObj in orderCosts)
        {
            int level = int.Parse(levelObj.Attributes[LEVEL].Value);

            foreach (XmlNode attribObj in levelObj)
            {
                Dictionary<Resource, int> costResult = new Dictionary<Resource, int>();
                Attribute attrib = ParseAttribute(attribObj.Attributes[ID].Value);

                if (!firstOccurrences.ContainsKey(attrib))
                {
                    firstOccurrences.Add(attrib, level);
                }

                if (!result.ContainsKey(attrib))
                {
                    result.Add(attrib, new List<TrainingCost>());
                }

                foreach(XmlNode costObj in attribObj)
                {
                    Resource resource = BuildingsConfiguration.ParseResource(costObj.Attributes[ID].Value);

                    if (!costResult.ContainsKey(resource))
                    {
                        costResult.Add(resource, int.Parse(costObj.InnerText));
                    }
                }

                result[attrib].Add(new TrainingCost(costResult));
            }
        }

        // Only the levels below each attribute's first appearance are padded; every later
        // attribute node is appended in sorted order.
        FillInitialGaps(result, firstOccurrences);

        return result;
    }

    /// <summary>
    /// Copies the node list so it can be sorted by the integer level attribute. List.Sort is not
    /// stable, so nodes with equal levels may come out in any order.
    /// </summary>
    protected List<XmlNode> OrderCostNodes(XmlNodeList costs)
    {
        List<XmlNode> result = new List<XmlNode>();

        for (int j = 0; j < costs.Count; j++)
        {
            result.Add(costs[j]);                      
        }

        result.Sort(delegate (XmlNode a, XmlNode b)
                  {
                      return int.Parse(a.Attributes[LEVEL].Value).CompareTo(int.Parse(b.Attributes[LEVEL].Value));
                  });

        return result;
    }

    /// <summary>
    /// Inserting an empty cost at the front entry.Value times moves the first real cost to index
    /// entry.Value; an attribute first seen at level 0 gets no padding.
    /// </summary>
    static void FillInitialGaps(Dictionary<Attribute, List<TrainingCost>> result, Dictionary<Attribute, int> firstOccurrences)
    {
        foreach (KeyValuePair<Attribute, int> entry in firstOccurrences)
        {
            if (result.ContainsKey(entry.Key))
            {
                List<TrainingCost> list = result[entry.Key];
   
                for (int i = 0; i < entry.Value; i++)
                {
                    list.Insert(0, new TrainingCost(new Dictionary<Resource, int>()));
                }                
            }
        }        
    }

    /// <summary>
    /// Keeps every pair, duplicates included, in document order, which TrainingCap relies on.
    /// </summary>
    protected List<TrainingRequirement> ExtractStadiumLevelRequired(XmlNode requirements)
    {
        List<TrainingRequirement> result = new List<TrainingRequirement>();

        foreach (XmlNode requirement in requirements)
        {
            Rank rank = ParseRank(requirement.Attributes[ID].Value);
            int stadiumLevel = int.Parse(requirement.InnerText);

            result.Add(new TrainingRequirement(rank, stadiumLevel));
        }

        return result;
    }
}
