using UnityEngine;

public static class Checker
{
	/// <summary>
	/// Checks if we have enough gold to upgrade building to the next level
	/// </summary>
	/// <param name="building">BuildingType</param>
	/// <param name="level">int current buildings' level</param>
	/// <returns>True if we have enough gold that to be able to upgrade a building</returns>
	public static bool EnoughGold(BuildingType building, int level)
	{
		bool returnValue = false;

		BuildingConfiguration	buildingConfig = Singleton<Configuration>.Instance.Buildings.GetConfiguration(building);
		if (buildingConfig != null && buildingConfig.LevelProperties.Count > level)
		{
			Upgrade		upgradeConfig = buildingConfig.LevelProperties[level];
			returnValue = Singleton<Cache>.Instance.User.GoldStored >= upgradeConfig.Cost;
		}

		return returnValue;
	}

	/// <summary>
	/// Checks how much Gold is required to reach
	/// </summary>
	/// <param name="building">BuildingType</param>
	/// <param name="level">int current buildings' level</param>
	/// <returns>-1 if no building to check; 0 if enough gold</returns>
	public static int ExtraGoldRequired(BuildingType building, int level)
	{
		int returnValue = -1;

		BuildingConfiguration buildingConfig = Singleton<Configuration>.Instance.Buildings.GetConfiguration(building);
		if (buildingConfig != null && buildingConfig.LevelProperties.Count > level)
		{
			Upgrade upgradeConfig = buildingConfig.LevelProperties[level];
			int		result = Singleton<Cache>.Instance.User.GoldStored - upgradeConfig.Cost;
			if (result < 0)
			{
				returnValue = -result;
			}
			else
			{
				returnValue = 0;
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Calculates the required Mana to upgrade a certain Attribute to a Fighter 
	/// </summary>
	/// <param name="fighter">Fighter</param>
	/// <param name="attribute">Attribute attribute</param>
	/// <param name="level">int current attribute's level</param>
	/// <returns>-1 if no training costs or no available Attribute level; 0 if upgrade is possible</returns>
	public static int ExtraManaRequired(Fighter fighter, Attribute attribute, int level)
	{
		int							returnValue = -1;
		TrainPlayers				trainingCosts  = ((fighter.IsHero) ? Singleton<Configuration>.Instance.HeroesTrainingCost : Singleton<Configuration>.Instance.FightersTrainingCost);
		TrainingCost				trainingCost = ((fighter.IsHero) ? Singleton<Configuration>.Instance.HeroesTrainingCost.Cost (fighter.ID, attribute, level) : Singleton<Configuration>.Instance.FightersTrainingCost.Cost(attribute, level));
		int							maxLevel = (fighter.IsHero) ? Singleton<Configuration>.Instance.HeroesTrainingCost.MaxAttributeLevel (fighter.ID, attribute) : Singleton<Configuration>.Instance.FightersTrainingCost.MaxAttributeLevel(attribute);

		if (trainingCosts != null && maxLevel > level)
		{
			int		cost = trainingCost.GetCost(Resource.Mana);
			int		result = Singleton<Cache>.Instance.User.ManaStored - cost;
			if (result < 0)
			{
				returnValue = -result;
				} 
			else
			{
				returnValue = 0;
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Check if the requiremnts needed to upgrade a building are met on the system.
	/// </summary>
	public static Requirement GetUnmetRequirement(System.Collections.Generic.List< Requirement> requirements)
	{
		Requirement failedRequirement = null;

		bool failed = false;

		for (int i = 0; i < requirements.Count && !failed; i++)
		{
			Requirement currentRequirement = requirements[i];

			switch (currentRequirement.Type)
			{
				case DataType.Building:
					BuildingType buildingRequired = BuildingsConfiguration.ParseBuildingType(currentRequirement.DataID);

					if (Singleton<Cache>.Instance.Buildings.FindAll(x => (x.Type == buildingRequired) && (x.Level >= currentRequirement.Level)).Count < currentRequirement.Quantity)
					{
						failedRequirement = currentRequirement;
						failed = true;
					}
					break;
				
				default:
					break;
			}
		}

		return failedRequirement;
	}
}
