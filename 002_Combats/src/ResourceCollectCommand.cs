/*
 * Collects a resource generator's output into the user's gold or mana, limited by the stadium's
 * free storage. Execute predicts what has built up, moves as much as fits into the user's stock,
 * leaves the rest in the building and fires the collected event. Undo restores the building's last
 * collection time and stored amount and takes back the credit. HandleRetrievedObject corrects the
 * credit by the server's figure and adopts the server's building state.
 */
using System;
using UnityEngine;

public class ResourceCollectCommand : Command<CollectionReport> {

    private ResourceGenerator mBuilding;
    private User mUser;
 
    private DateTime mLastCollectionTime;
    private int mLastResourceStoredInBuilding;
    private int mAmountAvailable;
    /// <summary>
    /// The amount actually credited to the user; both Undo and the server reconciliation use it.
    /// </summary>
    private int mResourceForStadium;

    public ResourceCollectCommand(ResourceGenerator building, User user) {
        mBuilding = building;
        mUser = user;
    }

    public override CommandGroup CommandGroup {
        get { return CommandGroup.Building; }
    }

    public override void Execute() {
        DateTime backendUtcNow = Cache.Instance.BackendUtcNow;

        mLastCollectionTime = mBuilding.LastCollectTime;
        mLastResourceStoredInBuilding = mBuilding.StoredQuantity;

        mAmountAvailable = GetAmountAvailableToCollect(backendUtcNow, mBuilding);
        mResourceForStadium = GetEffectiveAmount(mAmountAvailable, mBuilding);

        // The building keeps what didn't fit. Example: with 250 available and 100 free in the
        // stadium, 100 is credited and 150 stays.
        mBuilding.CollectResource(backendUtcNow, mAmountAvailable - mResourceForStadium);

        // Only gold and mana are credited; any other resource updates the building but adds
        // nothing to the user.
        switch (mBuilding.Resource) {
            case Resource.Gold:
                mUser.GoldStored += mResourceForStadium;
                break;
            case Resource.Mana:
                mUser.ManaStored += mResourceForStadium;
                break;
        }

        if(Cache.Instance.OnResourceCollected != null) {
            Cache.Instance.OnResourceCollected.Invoke(mBuilding, mResourceForStadium);
        }
    }

    public override void Undo() {
        mBuilding.UpdateLastCollection(mLastCollectionTime, mLastResourceStoredInBuilding);

        switch(mBuilding.Resource) {
            case Resource.Gold:
                mUser.GoldStored -= mResourceForStadium;
                break;
            case Resource.Mana:
                mUser.ManaStored -= mResourceForStadium;
                break;
        }
    }

    public override void MakeBackendCall(Action<BackendResponse, CollectionReport> callback) {
        Backend.Instance.ResourcesCollect(Cache.Instance.User.DeviceID, mBuilding.ID, callback);
    }

    public override void HandleRetrievedObject(CollectionReport retrievedObject) {
        base.HandleRetrievedObject(retrievedObject);

        ResourceGenerator building = retrievedObject.Building;
        // Positive when the server credited more than predicted, negative when it credited less.
        // Example: a server figure of 110 against a local 100 adds 10.
        int stadiumAmountDifference = retrievedObject.ResourceStoredInStadium - mResourceForStadium;

        switch (mBuilding.Resource) {
            case Resource.Gold:
                mUser.GoldStored += stadiumAmountDifference;
                break;
            case Resource.Mana:
                mUser.ManaStored += stadiumAmountDifference;
                break;
        }

        mBuilding.UpdateLastCollection(building.LastCollectTime, building.StoredQuantity);
    }

    /// <summary>
    /// The accumulated amount is the stored quantity plus the per-second rate times the seconds
    /// since the last collection, capped at the level's storage and floored. Example: 50 stored, 2
    /// per second over 100 seconds and a cap of 300 give min(250, 300) = 250.
    /// </summary>
    private int GetAmountAvailableToCollect(DateTime backendUtcNow, ResourceGenerator building) {
        int ret;

        BuildingConfiguration configuration = Configuration.Instance.Buildings.GetConfiguration(building.Type);
        ResourceGeneratorUpgrade upgradeProperties = configuration.LevelProperties[building.Level] as ResourceGeneratorUpgrade;
        float ratePerSecond = upgradeProperties.GetProduction(building.Resource);
        float seconds = Convert.ToSingle((backendUtcNow - building.LastCollectTime).TotalSeconds);

        ret = Mathf.FloorToInt(Mathf.Min(building.StoredQuantity + (ratePerSecond * seconds), upgradeProperties.GetStoreCap(building.Resource)));

        return ret;
    }

    /// <summary>
    /// Limits the collection to the stadium's free capacity for this resource, which is the stadium
    /// level's cap minus what the user already holds, never below 0. Example: a cap of 1000 with
    /// 900 held leaves 100.
    /// </summary>
    private int GetEffectiveAmount(int amountAvailable, ResourceGenerator building) {
        int ret;

        Building stadium = Cache.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium);
        // A negative stadium level is clamped to 0 before the level table is indexed.
        int stadiumLevel = stadium.Level < 0 ? 0 : stadium.Level;
        int maxStorage = Configuration.Instance.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[stadiumLevel].GetStoreCap(building.Resource);
        int resourceInStadium = building.Resource == Resource.Gold ? Cache.Instance.User.GoldStored : Cache.Instance.User.ManaStored;
        int availableStorage = Mathf.Max(maxStorage - resourceInStadium, 0);
        ret = Mathf.Min(amountAvailable, availableStorage);

        return ret;
    }

}
