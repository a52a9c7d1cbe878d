using System.Collections.Generic;

/// <summary>
/// The level of a resource generator: besides the upgrade properties, what it produces per second
/// and what it can hold before being collected.
/// </summary>
public class ResourceGeneratorUpgrade : Upgrade
{
	private Dictionary<Resource, float> mProduction;

	public ResourceGeneratorUpgrade(int cost, int constructionTime, List<Requirement> requirements, Dictionary<Resource, int> storeCaps,
		Dictionary<Resource, float> production)
		: base(cost, constructionTime, requirements, storeCaps)
	{
		mProduction = production;
	}

	/// <summary>
	/// Amount of the resource produced per second.
	/// </summary>
	public float GetProduction(Resource resource)
	{
		float production = 0f;
		if (mProduction.ContainsKey(resource))
		{
			production = mProduction[resource];
		}

		return production;
	}

	public List<Resource> GetAvailableResourcesProduction()
	{
		return new List<Resource>(mProduction.Keys);
	}

	public List<Resource> GetAvailableResourcesStorage()
	{
		return new List<Resource>(mStoreCaps.Keys);
	}
}
