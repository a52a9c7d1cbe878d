using System.Collections.Generic;

/// <summary>
/// The properties of one building level: the gold it costs to build it, the seconds it takes,
/// the requirements to start it and the storage caps it gives (for the stadium, the user's caps).
/// </summary>
public class Upgrade
{
	protected int mCost;
	protected int mConstructionTime;
	protected List<Requirement> mRequirements;
	protected Dictionary<Resource, int> mStoreCaps;

	public Upgrade(int cost, int constructionTime, List<Requirement> requirements, Dictionary<Resource, int> storeCaps)
	{
		mCost = cost;
		mConstructionTime = constructionTime;
		mRequirements = requirements;
		mStoreCaps = storeCaps;
	}

	public int Cost { get { return mCost; } }
	public int ConstructionTime { get { return mConstructionTime; } }
	public List<Requirement> Requirements { get { return mRequirements; } }

	public int GetStoreCap(Resource resource)
	{
		int cap = 0;
		if (mStoreCaps.ContainsKey(resource))
		{
			cap = mStoreCaps[resource];
		}

		return cap;
	}
}
