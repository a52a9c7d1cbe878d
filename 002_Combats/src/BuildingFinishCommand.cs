/*
 * Finishes a building's construction at once. Execute saves the building's construction state,
 * raises its level, charges shields worth the process's remaining time and ends the process. Undo
 * restores the saved state, registers a new construction process and refunds the shields.
 * HandleRetrievedObject then aligns the shield charge and construction times with the backend's
 * transaction.
 */
using UnityEngine;
using System;

public class BuildingFinishCommand : Command<BuildingTransaction> 
{
	Building mBuilding;
	ConstructionProcess mProcess;

	/// <summary>
	/// Saved in Execute so Undo can put the building back as it was.
	/// </summary>
	bool mLastIsBeingBuilt;
	DateTime mLastStartTime;
	DateTime mLastFinishTime;
	int mLastLevel;

	int mShieldsSpent;

	public override CommandGroup CommandGroup { get { return CommandGroup.Building; } }
	
	public BuildingFinishCommand( Building building, User user, ConstructionProcess process )
	{
		mBuilding = building;
		mProcess = process;
	}

	public override void Execute()
	{
		mLastIsBeingBuilt = mBuilding.IsBeingBuilt;
		mLastStartTime = mBuilding.InitialConstructionTime;
		mLastFinishTime = mBuilding.FinalConstructionTime;
		mLastLevel = mBuilding.Level;

		mBuilding.Level ++;

		// The remaining time is converted to shields at the configured rate, and the amount is
		// kept for Undo and for the backend correction.
		mShieldsSpent = Configuration.Instance.ConversionValues.Convert( Resource.Time, mProcess.GetRemainingTime() );
		Cache.Instance.User.Shields -= mShieldsSpent;

		// The start time is kept and the finish time becomes the backend-adjusted current time.
		mBuilding.SetConstructing( false, mBuilding.InitialConstructionTime, Cache.Instance.BackendUtcNow );
		mProcess.TerminateProcess();
	}

	public override void Undo()
	{
		mBuilding.Level = mLastLevel;
		// Execute ended the original process, so Undo registers a new one in the Cache and
		// announces it through OnBuildingStart.
		ConstructionProcess newProcess = Cache.Instance.AddConstructionProcess( mBuilding );
		mBuilding.SetConstructing( mLastIsBeingBuilt, mLastStartTime, mLastFinishTime );

		Cache.Instance.User.Shields += mShieldsSpent;

		if (Cache.Instance.OnBuildingStart != null)
			Cache.Instance.OnBuildingStart.Invoke( newProcess );
	}

	public override void MakeBackendCall( Action<BackendResponse, BuildingTransaction> callback )
	{
		Backend.Instance.BuildingFinishConstruction(Cache.Instance.User.DeviceID, mBuilding.ID, callback);
	}

	public override void HandleRetrievedObject( BuildingTransaction retrievedObject )
	{
		base.HandleRetrievedObject( retrievedObject );

		Building targetBuilding = retrievedObject.Building;

		// Swaps the local charge for the server's: if 30 was charged locally and the backend
		// reports 25, the user gets 5 shields back.
		Cache.Instance.User.Shields += mShieldsSpent - retrievedObject.ShieldsSpent;

		mBuilding.UpdateConstructionInfo( targetBuilding.InitialConstructionTime, targetBuilding.FinalConstructionTime );
		
		// Collection state is copied from the server's copy only when it reports level 0 and both
		// objects are exactly ResourceGenerator, not subclasses.
		if (targetBuilding.Level == 0 && targetBuilding.GetType() == typeof(ResourceGenerator) && mBuilding.GetType() == typeof(ResourceGenerator))
		{
			ResourceGenerator resourceGenerator = targetBuilding as ResourceGenerator;
            ResourceGenerator currentResourceGenerator = mBuilding as ResourceGenerator;

            currentResourceGenerator.UpdateLastCollection(resourceGenerator.LastCollectTime, resourceGenerator.StoredQuantity);
		}
    }
}
