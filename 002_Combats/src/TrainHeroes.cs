/*
 * Extends TrainPlayers with per-hero data: training costs per attribute and an optional die id,
 * both read from hero elements. This LoadValuesFromXML replaces the base loading. It fills the
 * inherited rank levels and stadium requirements, leaves the shared cost table empty, and builds
 * the per-hero tables. An attribute's maximum level is the number of cost entries listed for it,
 * and TrainingCap falls back to that number when the stadium-based cap is 0.
 */
using System;
using System.Collections.Generic;
using System.Xml;
public class TrainHeroes : TrainPlayers
{
	public static readonly string HERO = "hero";
	public static readonly string DICE = "dice";
    
    /// <summary>
    /// Indexed by hero id, then attribute, then a list whose position is the level being trained.
    /// </summary>
    private Dictionary<string, Dictionary<Attribute, List<TrainingCost>>> mHeroTrainingCosts;
    private Dictionary<string, string> mHeroesDice;

	public TrainHeroes(XmlDocument document) : base(document)
	{
	}

    public override void LoadValuesFromXML(XmlDocument document)
    {
        mRankMinLevels = new Dictionary<int, Rank>();

        mRankMinLevels = ExtractRankMinLevels(document.GetElementsByTagName(TrainPlayers.CLASSES).Item(0));

        // The inherited cost table stays empty; hero costs live in mHeroTrainingCosts instead.
        mTrainingCosts = new Dictionary<Attribute,List<TrainingCost>> ();

        XmlNodeList heroes = document.GetElementsByTagName(HERO);
        mHeroTrainingCosts = ExtractHeroTrainingCosts(heroes);

        mStadiumLevelRequired = ExtractStadiumLevelRequired(document.GetElementsByTagName(TrainPlayers.REQUIREMENTS).Item(0));

        mHeroesDice = ExtractDice(heroes);
    }

	public string GetDieID(string heroID)
	{
		// Heroes without a dice element get an empty string, not null.
		string dieId = string.Empty;
		if (mHeroesDice.ContainsKey(heroID))
		{
			dieId = mHeroesDice[heroID];
		}

		return dieId;
	}

	/// <summary>
	/// Returns null for an unknown hero or attribute, or when level is not below the number of
	/// listed costs. With three costs, levels 0 to 2 return a cost and level 3 returns null.
	/// </summary>
	public TrainingCost Cost(string heroID, Attribute attribute, int level)
	{
		TrainingCost cost = null;
		if(mHeroTrainingCosts.ContainsKey(heroID)
		        && mHeroTrainingCosts[heroID].ContainsKey(attribute)
		        && mHeroTrainingCosts[heroID][attribute].Count > level)
		{
			cost = mHeroTrainingCosts[heroID][attribute][level];
		}
		return cost;
	}

    public int MaxSpeedLevel(string heroID)
	{
		return MaxAttributeLevel(heroID, Attribute.Speed);
	}

    public int MaxAttackLevel(string heroID)
    {
        return MaxAttributeLevel(heroID, Attribute.Attack);
    }

	public int MaxDefenseLevel(string heroID)
	{
		return MaxAttributeLevel(heroID, Attribute.Defense);
	}

	public int MaxHealth(string heroID)
	{
		return MaxAttributeLevel(heroID, Attribute.Health);
	}

	public int MaxAttributeLevel(string heroID, Attribute attribute)
	{
		int value = 0;
		if(mHeroTrainingCosts.ContainsKey(heroID)
		   && mHeroTrainingCosts[heroID].ContainsKey(attribute))
		{
			// The count of cost entries is the maximum level, so three listed costs mean a maximum
			// of 3; an unknown hero or attribute gives 0.
			value = mHeroTrainingCosts[heroID][attribute].Count;
		}

		return value;
	}

	public int TrainingCap(string heroID, Attribute attribute, int stadiumLevel)
	{
		int cap = TrainingCap(attribute, stadiumLevel);
		//Infinite progression is capped by max level
		if (cap == 0)
		{
			cap = MaxAttributeLevel(heroID, attribute);
		}
		return cap;
	}

    /// <summary>
    /// Extracts the training costs per attribute per hero.
    /// </summary>
    /// <returns>
    /// The hero training costs.
    /// </returns>
    /// <param name='heroes'>
    /// Heroes node list.
    /// </param>
    private Dictionary<string, Dictionary<Attribute, List<TrainingCost>>> ExtractHeroTrainingCosts(XmlNodeList heroes)
    {
        Dictionary<string, Dictionary<Attribute, List<TrainingCost>>> costs = new
                Dictionary<string, Dictionary<Attribute, List<TrainingCost>>>();
        
        foreach (XmlNode heroNode in heroes)
        {
            string id = heroNode.Attributes[ID].Value;
            
            if (! costs.ContainsKey(id))
            {
                Dictionary<Attribute, List<TrainingCost>> attributeCosts =
                        ExtractTrainingCosts(heroNode.SelectSingleNode(".//" + COSTS));
                costs.Add(id, attributeCosts);
            }
        }
        
        return costs;
    }

    private Dictionary<string, string> ExtractDice(XmlNodeList heroes)
    {
        Dictionary<string, string> dice = new
                Dictionary<string, string>();
        
        foreach (XmlNode heroNode in heroes)
        {
            string id = heroNode.Attributes[ID].Value;
            
            if (! dice.ContainsKey(id))
            {
				// Heroes without a dice child are left out of the map, which GetDieID turns into
				// an empty string.
				XmlNode dieNode =  heroNode.SelectSingleNode(DICE);
				if(dieNode != null)
				{
					string die = heroNode.SelectSingleNode(DICE).InnerText;
					dice.Add(id, die);
				}
            }
        }
        
        return dice;
    }
}
