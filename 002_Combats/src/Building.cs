using System;
using UnityEngine;

[Serializable]
/// <summary>
/// Wrapper for the data of a building the user owns in the village.
/// </summary>
public class Building : IProcessable
{
    public static readonly int VIRTUAL_ID = -1;

    public OnBuildingChange OnBuildingStartsConstructing;
    public OnBuildingChange OnBuildingUpdateConstructionInfo;
    public OnBuildingChange OnBuildingFinishConstructing;
    public OnBuildingChange OnBuildingChange;

    protected int mID;
    [SerializeField]
    protected BuildingType mType;
    [SerializeField]
    protected int mLevel;
    protected int2 mPosition;
    protected bool mIsBeingBuilt;
    protected DateTime mInitialConstructionTime;
    protected DateTime mFinalConstructionTime;

    /// <summary>
    /// Instantiates a building instance.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="type">Type of building.</param>
    /// <param name="level">Level.</param>
    /// <param name="position">Grid position in the village.</param>
    /// <param name="isBeingBuilt">If <c>true</c>, this building is still being built.</param>
    /// <param name="initialConstructionTime">Time when construction started.</param>
    /// <param name="finalConstructionTime">Time when construction will/did/would have finished.</param>
    public Building(int id, BuildingType type, int level, int2 position, bool isBeingBuilt, DateTime initialConstructionTime, DateTime finalConstructionTime)
    {
        mID = id;
        mType = type;
        mLevel = level;
        mPosition = position;
        mIsBeingBuilt = isBeingBuilt;
        mInitialConstructionTime = initialConstructionTime;
        mFinalConstructionTime = finalConstructionTime;
    }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    public int ID
    {
        get
        {
            return mID;
        }
        set
        {
            mID = value;
            NotifyChange();
        }
    }

    /// <summary>
    /// Gets the type of this building.
    /// </summary>
    public BuildingType Type
    {
        get
        {
            return mType;
        }
    }

    /// <summary>
    /// Gets or sets the level.
    /// </summary>
    public int Level
    {
        get
        {
            return mLevel;
        }
        set
        {
            mLevel = value;
            NotifyChange();
        }
    }

    /// <summary>
    /// Gets the grid position in the village.
    /// </summary>
    public int2 Position
    {
        get
        {
            return mPosition;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Building"/> is being built.
    /// </summary>
    public bool IsBeingBuilt
    {
        get
        {
            return mIsBeingBuilt;
        }
    }

    /// <summary>
    /// Gets the time when construction started.
    /// </summary>
    public DateTime InitialConstructionTime
    {
        get
        {
            return mInitialConstructionTime;
        }
    }

    /// <summary>
    /// Gets the time when construction finishes.
    /// </summary>
    public DateTime FinalConstructionTime
    {
        get
        {
            return mFinalConstructionTime;
        }
    }

    /// <summary>
    /// Sets the construction status.
    /// </summary>
    /// <param name="beingBuilt">If <c>true</c>, the building starts being built; otherwise, its construction finishes.</param>
    /// <param name="startTime">Time when construction starts.</param>
    /// <param name="finalTime">Time when construction finishes.</param>
    public void SetConstructing(bool beingBuilt, DateTime startTime, DateTime finalTime)
    {
        mIsBeingBuilt = beingBuilt;
        mInitialConstructionTime = startTime;
        mFinalConstructionTime = finalTime;

        if (beingBuilt)
        {
            if (OnBuildingStartsConstructing != null)
            {
                OnBuildingStartsConstructing(this);
            }
        }
        else
        {
            if (OnBuildingFinishConstructing != null)
            {
                OnBuildingFinishConstructing(this);
            }
        }
    }

    /// <summary>
    /// Updates the construction information.
    /// </summary>
    /// <param name="startTime">Time when construction starts.</param>
    /// <param name="finalTime">Time when construction finishes.</param>
    public void UpdateConstructionInfo(DateTime startTime, DateTime finalTime)
    {
        mInitialConstructionTime = startTime;
        mFinalConstructionTime = finalTime;

        if (OnBuildingUpdateConstructionInfo != null)
        {
            OnBuildingUpdateConstructionInfo(this);
        }
    }

    /// <summary>
    /// Gets the building's initial time.
    /// </summary>
    /// <returns>Building's initial time.</returns>
    public DateTime GetInitialTime()
    {
        return InitialConstructionTime;
    }

    /// <summary>
    /// Gets the building's final time.
    /// </summary>
    /// <returns>The building's final time.</returns>
    public DateTime GetFinalTime()
    {
        return FinalConstructionTime;
    }

    /// <summary>
    /// Notifies that this building has changed.
    /// </summary>
    private void NotifyChange()
    {
        if (this.OnBuildingChange != null)
        {
            this.OnBuildingChange(this);
        }
    }
}
