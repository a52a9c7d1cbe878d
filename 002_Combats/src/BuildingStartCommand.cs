/*
 * Starts construction of a building at a given level as an undoable command. Execute applies the
 * change locally at once: it spends gold, and shields too when allowed, registers a construction
 * process and fires the start event. Undo restores the recorded prior state and refunds what was
 * charged. HandleRetrievedObject merges the server's reply into the building and its process.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingStartCommand : Command<Building> {

    private Building mBuilding;
    private int mLevel;
    private List<Building> mBuildingList;
    private bool mPayWithShieldsIfNeeded;

    private bool mLastIsBeingBuilt;
    private DateTime mLastStartTime;
    private DateTime mLastFinishTime;
    private ConstructionProcess mProcess;
    private int mTimeCost;
    private int mGoldCost;
    private int mShieldsCost;

    public BuildingStartCommand(Building building, int level, List<Building> buildings, bool payWithShieldsIfNeeded) {
        mBuilding = building;
        mBuildingList = buildings;
        mLevel = level;
        mPayWithShieldsIfNeeded = payWithShieldsIfNeeded;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Building; }
    }

    public override void Execute() {
        // A building with VIRTUAL_ID has no server ID yet and is added to the list here. Undo
        // removes it only while the ID is still virtual, that is, before HandleRetrievedObject has
        // assigned the server's ID.
        if(mBuilding.ID == Building.VIRTUAL_ID) {
            mBuildingList.Add(mBuilding);
        }

        // Prior construction state, put back by Undo through SetConstructing.
        mLastIsBeingBuilt = mBuilding.IsBeingBuilt;
        mLastStartTime = mBuilding.InitialConstructionTime;
        mLastFinishTime = mBuilding.FinalConstructionTime;

        BuildingConfiguration configuration = Configuration.Instance.Buildings.GetConfiguration(mBuilding.Type);
        // The level properties for the target level supply both the construction seconds and the
        // gold price.
        Upgrade upgradeProperties = configuration.LevelProperties[mLevel];

        mTimeCost = upgradeProperties.ConstructionTime;

        mGoldCost = upgradeProperties.Cost;
        // Example: a price of 500 with a 200 gold shortfall charges 300 gold plus Convert(Gold,
        // 200) shields. Otherwise mShieldsCost stays 0, and Undo relies on that to skip the
        // shields refund.
        if (mPayWithShieldsIfNeeded) {
            int extraGoldRequired = Checker.ExtraGoldRequired(mBuilding.Type, mLevel);
            if (extraGoldRequired > 0) {
                mShieldsCost = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Gold, extraGoldRequired);
                Cache.Instance.User.Shields -= mShieldsCost;
                mGoldCost -= extraGoldRequired;
            }
        }

        mProcess = Cache.Instance.AddConstructionProcess(mBuilding);

        // Construction runs from Cache.BackendUtcNow to that time plus mTimeCost seconds.
        mBuilding.SetConstructing(true, Cache.Instance.BackendUtcNow, Cache.Instance.BackendUtcNow.AddSeconds(mTimeCost));
        Cache.Instance.User.GoldStored -= mGoldCost;

        if(Cache.Instance.OnBuildingStart != null) {
            Cache.Instance.OnBuildingStart.Invoke(mProcess);
        }
    }

    public override void Undo() {
        if (mBuilding.ID == Building.VIRTUAL_ID) {
            mBuildingList.Remove(mBuilding);
        }

        mBuilding.SetConstructing(mLastIsBeingBuilt, mLastStartTime, mLastFinishTime);
        mProcess.CancelProcess();
        Cache.Instance.User.GoldStored += mGoldCost;

        if (mShieldsCost > 0) {
            Cache.Instance.User.Shields += mShieldsCost;
        }

        if (Cache.Instance.OnBuildingConstructionRejected != null) {
            Cache.Instance.OnBuildingConstructionRejected.Invoke(mProcess);
        }
    }

    public override void MakeBackendCall(Action<BackendResponse, Building> callback) {
        // Sends the mTimeCost computed in Execute, so Execute has to run before this call.
        Backend.Instance.BuildingStart(Cache.Instance.User.DeviceID, mBuilding.Type, mBuilding.ID, mBuilding.Position, mLevel, false, mTimeCost, mPayWithShieldsIfNeeded, callback);
    }

    public override void HandleRetrievedObject(Building retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);
        // Only a virtual building takes the server's ID; the construction times and the process
        // are synced from the reply either way.
        if (mBuilding.ID == Building.VIRTUAL_ID) {
            mBuilding.ID = retrievedObject.ID;
        }
        mBuilding.UpdateConstructionInfo(retrievedObject.InitialConstructionTime, retrievedObject.FinalConstructionTime);
        mProcess.UpdateProcess(retrievedObject);
    }

}
