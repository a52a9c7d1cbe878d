using System.Collections.Generic;

/// <summary>
/// What one level of training (or one point of healing) costs, per resource: Mana, and Time in seconds.
/// A resource that is not listed costs nothing.
/// </summary>
public class TrainingCost
{
	private Dictionary<Resource, int> mCosts;

	public TrainingCost(Dictionary<Resource, int> costs)
	{
		mCosts = costs;
	}

	public int GetCost(Resource resource)
	{
		int cost = 0;
		if (mCosts.ContainsKey(resource))
		{
			cost = mCosts[resource];
		}

		return cost;
	}
}
