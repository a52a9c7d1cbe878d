using System;

/// <summary>
/// Wrapper for the data of a resource generator, which is a specialized building the user has to
/// go to in order to collect resources, like gold or experience.
/// </summary>
public class ResourceGenerator : Building
{
    public ResourceGeneratorEvent OnResourceCollected;
    public ResourceGeneratorEvent OnLastCollectTimeUpdated;
    
    private Resource mResource;
    private DateTime mLastCollectTime;
    private int mStoredQuantity;

    /// <summary>
    /// Constructs a Resource generator instance.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="type">Type of resource that this generator provides.</param>
    /// <param name="level">Level.</param>
    /// <param name="position">Grid position in the village.</param>
    /// <param name="isBeingBuilt">If <c>true</c>, this generator is still being built.</param>
    /// <param name="initialConstructionTime">Time when construction started.</param>
    /// <param name="finalConstructionTime">Time when construction will/did/would have finished.</param>
    /// <param name="resource">Resource the player gets from this generator.</param>
    /// <param name="lastCollectTime">Last time the player collected the resource.</param>
    /// <param name="storedQuantity">Amount of resource stored in this generator.</param>
    public ResourceGenerator(
        int id,
        BuildingType type,
        int level,
        int2 position,
        bool isBeingBuilt,
        DateTime initialConstructionTime,
        DateTime finalConstructionTime,
        Resource resource,
        DateTime lastCollectTime,
        int storedQuantity) : base(id, type, level, position, isBeingBuilt, initialConstructionTime, finalConstructionTime)
    {
        mResource = resource;
        mLastCollectTime = lastCollectTime;
        mStoredQuantity = storedQuantity;
    }
    
    /// <summary>
    /// Gets the resource of this resource generator.
    /// </summary>
    public Resource Resource
    {
        get
        {
            return mResource;
        }
    }
    
    /// <summary>
    /// Gets the last collect time of this resource generator.
    /// </summary>
    public DateTime LastCollectTime
    {
        get
        {
            return mLastCollectTime;
        }
    }
    
    /// <summary>
    /// Gets the amount of resource stored in this generator.
    /// </summary>
    public int StoredQuantity
    {
        get
        {
            return mStoredQuantity;
        }
    }

    /// <summary>
    /// Collects the resource of this resource generator.
    /// </summary>
    /// <param name="collectTime">Collect time.</param>
    /// <param name="newStoredQuantity">New stored quantity.</param>
    public void CollectResource(DateTime collectTime, int newStoredQuantity)
    {
        mLastCollectTime = collectTime;
        mStoredQuantity = newStoredQuantity;
        NotifyCollection();
    }
    
    /// <summary>
    /// Updates the last collection of this resource generator.
    /// </summary>
    /// <param name="collectTime">Collect time.</param>
    /// <param name="storedQuantity">New stored quantity.</param>
    public void UpdateLastCollection(DateTime collectTime, int storedQuantity)
    {
        mLastCollectTime = collectTime;
        mStoredQuantity = storedQuantity;

        if (OnLastCollectTimeUpdated != null)
        {
            OnLastCollectTimeUpdated(this);
        }
    }

    /// <summary>
    /// Notifies that this generator's resources have been collected.
    /// </summary>
    private void NotifyCollection()
    {
        if (OnResourceCollected != null)
        {
            OnResourceCollected(this);
        }
    }
}
