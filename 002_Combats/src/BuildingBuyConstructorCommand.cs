/*
 * Adds constructors to the user and deducts their shield price locally, and keeps the charged
 * price so Undo can restore both values; MakeBackendCall then sends the purchase.
 */
using UnityEngine;

public class BuildingBuyConstructorCommand : Command<bool> 
{
	User mUser;

	int mAmount;
	int mShieldCost;

	public override CommandGroup CommandGroup { get { return CommandGroup.Building; } }

	public BuildingBuyConstructorCommand( User user, int amount )
	{
		mUser = user;
		mAmount = amount;
	}

	public override void Execute()
	{
		int currentConstructors = Cache.Instance.User.Constructors;
		
		// The price is looked up by the cached user's constructor count before mAmount is added,
		// so owning 2 constructors charges Cost[2].
		mShieldCost = Configuration.Instance.Constructors.Cost[currentConstructors];
		mUser.Shields -= mShieldCost;
		mUser.Constructors += mAmount;
	}

	public override void Undo()
	{
		mUser.Constructors -= mAmount;
		mUser.Shields += mShieldCost;
	}

	public override void MakeBackendCall( System.Action<BackendResponse, bool> callback )
	{
		Backend.Instance.BuildingBuyConstructor(Cache.Instance.User.DeviceID, mAmount, callback );
	}
}
