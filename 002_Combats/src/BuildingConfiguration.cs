using System.Collections.Generic;

/// <summary>
/// The configuration of one building type: its texts, its function, the properties of each level
/// (LevelProperties[n] is level n, the level reached when its construction ends) and how many of it
/// each stadium level allows.
/// </summary>
public class BuildingConfiguration
{
	private BuildingType mType;
	private BuildingFunction mFunction;
	private string mName;
	private string mDescription;
	private List<Upgrade> mLevelProperties;
	private Dictionary<int, int> mMaxCaps;

	/// <param name="maxCaps">How many buildings of this type are allowed from a stadium level on, by stadium level.</param>
	public BuildingConfiguration(BuildingType type, BuildingFunction function, string name, string description,
		List<Upgrade> levelProperties, Dictionary<int, int> maxCaps)
	{
		mType = type;
		mFunction = function;
		mName = name;
		mDescription = description;
		mLevelProperties = levelProperties;
		mMaxCaps = maxCaps;
	}

	public BuildingType Type { get { return mType; } }
	public BuildingFunction Function { get { return mFunction; } }

	/// <summary>
	/// Localisation id of the name.
	/// </summary>
	public string Name { get { return mName; } }

	/// <summary>
	/// Localisation id of the description.
	/// </summary>
	public string Description { get { return mDescription; } }

	public List<Upgrade> LevelProperties { get { return mLevelProperties; } }

	/// <summary>
	/// How many buildings of this type a stadium of this level allows.
	/// </summary>
	public int GetMaxCap(int stadiumLevel)
	{
		int cap = 0;
		int capLevel = int.MinValue;
		foreach (KeyValuePair<int, int> entry in mMaxCaps)
		{
			if (entry.Key <= stadiumLevel && entry.Key > capLevel)
			{
				capLevel = entry.Key;
				cap = entry.Value;
			}
		}

		return cap;
	}

	/// <summary>
	/// How many more buildings of this type upgrading a stadium of this level unlocks.
	/// </summary>
	public int GetAmountUnlocked(int stadiumLevel)
	{
		return GetMaxCap(stadiumLevel + 1) - GetMaxCap(stadiumLevel);
	}
}
