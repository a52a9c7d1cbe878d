using System;

/// <summary>
/// Wrapper for the data of a mission the user can complete to obtain extra rewards.
/// </summary>
public class Mission
{

    private string mID;
    private string mTitle;
    private string mDescription;

    private bool mCanBeClaimed;
    private bool mHasBeenClaimed;

    private int mProgress;
    private int mObjective;

    private int mMissionLevel;
    private Resource mRewardType;
    private int mRewardQuantity;

    /// <summary>
    /// Instantiates a mission instance.
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="title">Title.</param>
    /// <param name="description">Description.</param>
    /// <param name="canBeClaimed">If <c>true</c> reward the mission's reward can be claimed.</param>
    /// <param name="hasBeenClaimed">If <c>true</c> the mission's reward has been claimed.</param>
    /// <param name="progress">Progress of the user in this mission.</param>
    /// <param name="objective">Objective of this mission.</param>
    /// <param name="missionLevel">Level of the user when this mission first appeared.</param>
    /// <param name="rewardType">Resource the user will receive by completing this mission.</param>
    /// <param name="rewardQuantity">Amount of resources the user will receive by completing this mission.</param>
    public Mission(
        string id,
        string title,
        string description,
        bool canBeClaimed,
        bool hasBeenClaimed,
        int progress,
        int objective,
        int missionLevel,
        Resource rewardType,
        int rewardQuantity)
    {
        mID = id;
        mTitle = title;
        mDescription = description;
        mCanBeClaimed = canBeClaimed;
        mHasBeenClaimed = hasBeenClaimed;
        mProgress = progress;
        mObjective = objective;
        mMissionLevel = missionLevel;
        mRewardType = rewardType;
        mRewardQuantity = rewardQuantity;
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    public string ID
    {
        get
        {
            return mID;
        }
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    public string Title
    {
        get
        {
            return mTitle;
        }
    }

    /// <summary>
    /// Gets the description.
    /// </summary>
    public string Description
    {
        get
        {
            return mDescription;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="Mission"/> can be claimed.
    /// </summary>
    public bool CanBeClaimed
    {
        get
        {
            return mCanBeClaimed;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the reward of this <see cref="Mission"/> has been claimed.
    /// </summary>
    public bool HasBeenClaimed
    {
        get
        {
            return mHasBeenClaimed;
        }
    }

    /// <summary>
    /// Gets the progress in this <see cref="Mission"/>.
    /// </summary>
    public int Progress
    {
        get
        {
            return mProgress;
        }
    }

    /// <summary>
    /// Gets the objective of this <see cref="Mission"/>.
    /// </summary>
    public int Objective
    {
        get
        {
            return mObjective;
        }
    }

    /// <summary>
    /// Gets the level of the user when this <see cref="Mission"/> appeared.
    /// </summary>
    public int MissionLevel
    {
        get
        {
            return mMissionLevel;
        }
    }

    /// <summary>
    /// Gets the type of the reward of this <see cref="Mission"/>.
    /// </summary>
    public Resource RewardType
    {
        get
        {
            return mRewardType;
        }
    }

    /// <summary>
    /// Gets the amount of resources the user will receive by completing this <see cref="Mission"/>.
    /// </summary>
    public int RewardQuantity
    {
        get
        {
            return mRewardQuantity;
        }
    }
}
