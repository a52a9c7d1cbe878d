using System;
using UnityEngine;

[Serializable]
/// <summary>
/// Wrapper for the data of a fighter, which is an entity that can participate in battles.
/// </summary>
public class Fighter : IProcessable
{
    public OnFighterChange OnFighterStartsTraining;
    public OnFighterChange OnFighterUpdateTrainingInfo;
    public OnFighterChange OnFighterFinishTraining;
    public OnFighterChange OnFighterHealthChange;
    public OnFighterAttributeChange OnFighterAttributeChange;
    public OnFighterChange OnFighterRankChange;
    public OnFighterChange OnFighterLineUpChange;

    private static readonly Attribute[] TRAINABLE_ATTRIBUTES = { Attribute.Speed, Attribute.Attack, Attribute.Defense };
    
    private bool mIsHero;
    private bool mIsTraining;
    private Rank mRank;
    private string mID;
    [SerializeField]
    private string mName;
    private int mAttack;
    private int mDefense;
    private int mSpeed;
    private int mHealth;
    [SerializeField]
    private int mPosition;
    [SerializeField]
    private bool mIsLinedUp;
    private DateTime mStartTime;
    private DateTime mFinishTime;
    private Attribute mAttributeTraining;

    /// <summary>
    /// Instantiates a fighter instance.
    /// </summary>
    /// <param name="isHero">Is this fighter a hero?.</param>
    /// <param name="isTraining">Is this fighter training?.</param>
    /// <param name="rank">Rank.</param>
    /// <param name="ID">Identifier.</param>
    /// <param name="name">Name.</param>
    /// <param name="attack">Attack.</param>
    /// <param name="defense">Defense.</param>
    /// <param name="speed">Speed.</param>
    /// <param name="health">Health.</param>
    /// <param name="position">Position in battle.</param>
    /// <param name="isLinedUp">Is this fighter lined up in battle?.</param>
    /// <param name="startTime">Time when the training of this fighter starts, if applies.</param>
    /// <param name="finishTime">Time when the training of this fighter finishes, if applies.</param>
    /// <param name="attributeTraining">Attribute being trained when this fighter is training.</param>
    public Fighter(bool isHero, bool isTraining, Rank rank, string ID, string name, int attack, int defense, int speed, int health, int position, bool isLinedUp, DateTime startTime, DateTime finishTime, Attribute attributeTraining)
    {
        mIsHero = isHero;
        mIsTraining = isTraining;
        mRank = rank;
        mID = ID;
        mName = name;
        mAttack = attack;
        mDefense = defense;
        mSpeed = speed;
        mHealth = health;
        mPosition = position;
        mIsLinedUp = isLinedUp;
        mStartTime = startTime;
        mFinishTime = finishTime;
        mAttributeTraining = attributeTraining;
    }
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="Fighter"/> is hero.
    /// </summary>
    public bool IsHero
    {
        get
        {
            return mIsHero;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="Fighter"/> is training.
    /// </summary>
    public bool IsTraining
    {
        get
        {
            return mIsTraining;
        }
    }
    
    /// <summary>
    /// Gets or sets the rank.
    /// </summary>
    public Rank Rank
    {
        get
        {
            return mRank;
        }
        set
        {
            mRank = value;
            
            if (OnFighterRankChange != null)
            {
                OnFighterRankChange(this);
            }
        }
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
    /// Gets the name.
    /// </summary>
    public string Name
    {
        get
        {
            return mName;
        }
    }
    
    /// <summary>
    /// Gets or sets the attack.
    /// </summary>
    public int Attack
    {
        get
        {
            return mAttack;
        }
        set
        {
            mAttack = value;
            NotifyAttributeChange(Attribute.Attack);
        }
    }
    
    /// <summary>
    /// Gets or sets the defense.
    /// </summary>
    public int Defense
    {
        get
        {
            return mDefense;
        }
        set
        {
            mDefense = value;
            NotifyAttributeChange(Attribute.Defense);
        }
    }
    
    /// <summary>
    /// Gets or sets the speed.
    /// </summary>
    public int Speed
    {
        get
        {
            return mSpeed;
        }
        set
        {
            mSpeed = value;
            NotifyAttributeChange(Attribute.Speed);
        }
    }
    
    /// <summary>
    /// Gets or sets the health.
    /// </summary>
    public int Health
    {
        get
        {
            return mHealth;
        }
        set
        {
            mHealth = value;
            
            if (OnFighterHealthChange != null)
            {
                OnFighterHealthChange(this);
            }
        }
    }
    
    /// <summary>
    /// Gets the position.
    /// </summary>
    public int Position
    {
        get
        {
            return mPosition;
        }
    }
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="Fighter"/> is lined up in battle.
    /// </summary>
    public bool IsLinedUp
    {
        get
        {
            return mIsLinedUp;
        }
    }
    
    /// <summary>
    /// Gets the start time.
    /// </summary>
    public DateTime StartTime
    {
        get
        {
            return mStartTime;
        }
    }
    
    /// <summary>
    /// Gets the finish time.
    /// </summary>
    public DateTime FinishTime
    {
        get
        {
            return mFinishTime;
        }
    }
    
    /// <summary>
    /// Gets the attribute training.
    /// </summary>
    public Attribute AttributeTraining
    {
        get
        {
            return mAttributeTraining;
        }
    }
    
    /// <summary>
    /// Gets the specified attribute's value.
    /// </summary>
    /// <param name="attribute">Attribute this function gets its value.</param>
    public int GetAttribute(Attribute attribute)
    {
        int value;
        switch (attribute)
        {
            case Attribute.Attack:
                value = mAttack;
                break;
            case Attribute.Defense:
                value = mDefense;
                break;
            case Attribute.Speed:
                value = mSpeed;
                break;
            case Attribute.Health:
            default:
                value = mHealth;
                break;
        }

        return value;
    }
    
    /// <summary>
    /// Sets the specified attribute's value.
    /// </summary>
    /// <param name="attribute">Attribute this function sets its value.</param>
    /// <param name="value">New attribute's value.</param>
    public void SetAttribute(Attribute attribute, int value)
    {
        switch (attribute)
        {
            case Attribute.Attack:
                Attack = value;
                break;
            case Attribute.Defense:
                Defense = value;
                break;
            case Attribute.Speed:
                Speed = value;
                break;
            case Attribute.Health:
                Health = value;
                break;
        }
    }
    
    /// <summary>
    /// Sets the training status.
    /// </summary>
    /// <param name="active">If <c>true</c>, the fighter is becoming active; otherwise, it is becoming inactive.</param>
    /// <param name="attribute">Attribute being trained.</param>
    /// <param name="startTime">Time when training starts.</param>
    /// <param name="finishTime">Time when training finishes.</param>
    public void SetTraining(bool active, Attribute attribute, DateTime startTime, DateTime finishTime)
    {
        mIsTraining = active;
        mAttributeTraining = attribute;
        mStartTime = startTime;
        mFinishTime = finishTime;
        
        if (active)
        {
            if (OnFighterStartsTraining != null)
            {
                OnFighterStartsTraining(this);
            }
        }
        else
        {
            if (OnFighterFinishTraining != null)
            {
                OnFighterFinishTraining(this);
            }
        }
    }

    /// <summary>
    /// Updates the training information.
    /// </summary>
    /// <param name="attribute">Attribute being trained.</param>
    /// <param name="startTime">Time when training starts.</param>
    /// <param name="finishTime">Time when training finishes.</param>
    public void UpdateTrainingInfo(Attribute attribute, DateTime startTime, DateTime finishTime)
    {
        mAttributeTraining = attribute;
        mStartTime = startTime;
        mFinishTime = finishTime;
        
        if (OnFighterUpdateTrainingInfo != null)
        {
            OnFighterUpdateTrainingInfo(this);
        }
    }
    
    /// <summary>
    /// Sets the fighter in line up.
    /// </summary>
    /// <param name="position">Battle position of this fighter.</param>
    /// <param name="isLinedUp">If <c>true</c>, this fighter is lined up in battle.</param>
    public void SetLineUp(int position, bool isLinedUp)
    {
        mPosition = position;
        mIsLinedUp = isLinedUp;
        NotifyLineUpChange();
    }
    
    /// <summary>
    /// Gets the reference level. It is the highest trainable stat.
    /// </summary>
	public int GetReferenceLevel()
	{
        int referenceLevel = 0;

        for (int i = 0; i < TRAINABLE_ATTRIBUTES.Length; i++)
        {
            int attributeValue = GetAttribute(TRAINABLE_ATTRIBUTES[i]);

            if (attributeValue > referenceLevel)
            {
                referenceLevel = attributeValue;
            }
        }

		return referenceLevel;
	}
    
    /// <summary>
    /// Notifies that a fighter's attribute has changed.
    /// </summary>
    /// <param name="attribute">Attribute that has changed.</param>
    private void NotifyAttributeChange(Attribute attribute)
    {
        if (OnFighterAttributeChange != null)
        {
            OnFighterAttributeChange(this, attribute);
        }
    }

    /// <summary>
    /// Notifies that a fighter's behavior in a battle has changed.
    /// </summary>
    private void NotifyLineUpChange()
    {
        if (OnFighterLineUpChange != null)
        {
            OnFighterLineUpChange(this);
        }
    }
    
    /// <summary>
    /// Gets the training's initial time.
    /// </summary>
    /// <returns>Training's initial time.</returns>
    public DateTime GetInitialTime()
    {
        return mStartTime;
    }
    
    /// <summary>
    /// Gets the training's final time.
    /// </summary>
    /// <returns>The training's final time.</returns>
    public DateTime GetFinalTime()
    {
        return mFinishTime;
    }
}
