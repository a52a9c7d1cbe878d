/*
 * Reads the buildings XML into one BuildingConfiguration per building type. LoadValuesFromXML
 * walks each building element. For each one it collects the stadium caps, then turns each level
 * child into an Upgrade through ExtractUpgrade. Only levels of a ResourceGenerator building also
 * get production rates. Enum names are read leniently for building types and resources, which fall
 * back to Unknown, but strictly for functions and requirement types, where Enum.Parse throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

/// <summary>
/// The Buildings configuration document: one &lt;building&gt; per building type, with its stadium caps
/// and its levels in order (level 0 first).
/// </summary>
public class BuildingsConfiguration : ConfigurationData
{
	private static readonly string BUILDING = "building";
	private static readonly string TYPE = "type";
	private static readonly string FUNCTION = "function";
	private static readonly string NAME = "name";
	private static readonly string DESCRIPTION = "description";
	private static readonly string CAP = "cap";
	private static readonly string STADIUM_LEVEL = "stadiumLevel";
	private static readonly string LEVEL = "level";
	private static readonly string COST = "cost";
	private static readonly string TIME = "time";
	private static readonly string STORE_CAP = "storeCap";
	private static readonly string PRODUCTION = "production";
	private static readonly string RESOURCE = "resource";
	private static readonly string REQUIREMENT = "requirement";
	private static readonly string ID = "id";
	private static readonly string QUANTITY = "quantity";

	private Dictionary<BuildingType, BuildingConfiguration> mBuildings;

	public BuildingsConfiguration(XmlDocument document)
	{
		LoadValuesFromXML(document);
	}

	public BuildingConfiguration GetConfiguration(BuildingType type)
	{
		BuildingConfiguration configuration = null;
		// A type with no building element yields null, so callers must check the result.
		if (mBuildings.ContainsKey(type))
		{
			configuration = mBuildings[type];
		}

		return configuration;
	}

	/// <summary>
	/// Reads a building type by its name ("Stadium", "GoldMine", ...); anything else is Unknown.
	/// </summary>
	public static BuildingType ParseBuildingType(string type)
	{
		BuildingType result;
		// Enum.TryParse here is case-sensitive and also accepts numeric strings, so "3" parses
		// even if no member has that value.
		if (!Enum.TryParse(type, out result))
		{
			result = BuildingType.Unknown;
		}

		return result;
	}

	/// <summary>
	/// Reads a resource by its name ("Gold", "Mana", "Shields", "Time", ...); anything else is Unknown.
	/// </summary>
	public static Resource ParseResource(string resource)
	{
		Resource result;
		if (!Enum.TryParse(resource, out result))
		{
			result = Resource.Unknown;
		}

		return result;
	}

	#region ConfigurationData implementation

	public void LoadValuesFromXML(XmlDocument document)
	{
		// Each load builds a fresh dictionary, so loading again replaces the earlier data rather
		// than merging into it.
		mBuildings = new Dictionary<BuildingType, BuildingConfiguration>();

		XmlNodeList buildingNodes = document.GetElementsByTagName(BUILDING);
		foreach (XmlNode buildingNode in buildingNodes)
		{
			BuildingType type = ParseBuildingType(buildingNode.Attributes[TYPE].Value);
			// A missing attribute makes Attributes[...] null, and the .Value access then throws.
			BuildingFunction function = (BuildingFunction)Enum.Parse(typeof(BuildingFunction), buildingNode.Attributes[FUNCTION].Value);

			Dictionary<int, int> maxCaps = new Dictionary<int, int>();
			// SelectNodes with a bare name takes only direct child elements. Example: caps 1→1 and
			// 3→2 give GetMaxCap(2) = 1. A repeated stadiumLevel makes Add throw.
			foreach (XmlNode capNode in buildingNode.SelectNodes(CAP))
			{
				maxCaps.Add(int.Parse(capNode.Attributes[STADIUM_LEVEL].Value), int.Parse(capNode.InnerText));
			}

			List<Upgrade> levels = new List<Upgrade>();
			// Levels keep document order, so the nth level element becomes LevelProperties[n].
			foreach (XmlNode levelNode in buildingNode.SelectNodes(LEVEL))
			{
				levels.Add(ExtractUpgrade(levelNode, function));
			}

			// A second element with the same type throws here. So does a second unknown type,
			// since both map to Unknown.
			mBuildings.Add(type, new BuildingConfiguration(type, function, buildingNode.Attributes[NAME].Value,
				buildingNode.Attributes[DESCRIPTION].Value, levels, maxCaps));
		}
	}

	#endregion

	private Upgrade ExtractUpgrade(XmlNode levelNode, BuildingFunction function)
	{
		// int.Parse uses the current culture. Only the production rate below pins
		// InvariantCulture.
		int cost = int.Parse(levelNode.Attributes[COST].Value);
		int constructionTime = int.Parse(levelNode.Attributes[TIME].Value);

		Dictionary<Resource, int> storeCaps = new Dictionary<Resource, int>();
		foreach (XmlNode storeCapNode in levelNode.SelectNodes(STORE_CAP))
		{
			// Two unrecognised resource names both become Unknown, and the second one's Add
			// throws.
			storeCaps.Add(ParseResource(storeCapNode.Attributes[RESOURCE].Value), int.Parse(storeCapNode.InnerText));
		}

		List<Requirement> requirements = new List<Requirement>();
		foreach (XmlNode requirementNode in levelNode.SelectNodes(REQUIREMENT))
		{
			requirements.Add(new Requirement((DataType)Enum.Parse(typeof(DataType), requirementNode.Attributes[TYPE].Value),
				requirementNode.Attributes[ID].Value,
				int.Parse(requirementNode.Attributes[LEVEL].Value),
				int.Parse(requirementNode.Attributes[QUANTITY].Value)));
		}

		Upgrade upgrade;
		// Production children of levels whose building has any other function are ignored.
		if (function == BuildingFunction.ResourceGenerator)
		{
			Dictionary<Resource, float> production = new Dictionary<Resource, float>();
			foreach (XmlNode productionNode in levelNode.SelectNodes(PRODUCTION))
			{
				// InvariantCulture makes "0.5" read as one half even on a locale whose decimal
				// separator is a comma.
				production.Add(ParseResource(productionNode.Attributes[RESOURCE].Value),
					float.Parse(productionNode.InnerText, CultureInfo.InvariantCulture));
			}

			upgrade = new ResourceGeneratorUpgrade(cost, constructionTime, requirements, storeCaps, production);
		}
		else
		{
			upgrade = new Upgrade(cost, constructionTime, requirements, storeCaps);
		}

		return upgrade;
	}
}
