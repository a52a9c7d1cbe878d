/*
 * The player's account as the village sees it: names, language, ranking, resources, constructors
 * and push-notification settings. Every change of a settable value raises OnUserChanged.
 */
public class User
{
	/// <summary>
	/// NotifyChange raises this with this user once for each settable property whose value actually
	/// changes, so setting Shields and then GoldStored raises it twice; DeviceID, RankingClass,
	/// RankingLevel, Cups and IsFacebookLinked have no setter and never raise it.
	/// </summary>
	public OnUserChanged OnUserChanged;

	/// <summary>
	/// UserSaveBuilder sends this as the request's uid; only the constructor sets it.
	/// </summary>
	private string mDeviceID;
	private string mName;
	private RankingClass mRankingClass;
	private int mRankingLevel;
	private int mCups;
	private string mCityName;
	private string mLanguage;
	private int mShields;
	private int mConstructors;
	private int mGoldStored;
	private int mManaStored;
	private string mNotificationsID;
	private bool mNotificationsEnabled;
	private bool mIsFacebookLinked;

	public User(string deviceID, string name, RankingClass rankingClass, int rankingLevel, int cups, string cityName, string language, int shields, int constructors, int goldStored, int manaStored, string notificationsID, bool notificationsEnabled, bool isFacebookLinked)
	{
		mDeviceID = deviceID;
		mName = name;
		mRankingClass = rankingClass;
		mRankingLevel = rankingLevel;
		mCups = cups;
		mCityName = cityName;
		mLanguage = language;
		mShields = shields;
		mConstructors = constructors;
		mGoldStored = goldStored;
		mManaStored = manaStored;
		mNotificationsID = notificationsID;
		mNotificationsEnabled = notificationsEnabled;
		mIsFacebookLinked = isFacebookLinked;
	}

	#region Properties
	/// <summary>
	/// The device's identifier, which is the user's identifier.
	/// </summary>
	public string DeviceID { get { return mDeviceID; } }

	/// <summary>
	/// This value and the next three are fixed at construction, so a new ranking or cup count needs
	/// a new User.
	/// </summary>
	public RankingClass RankingClass { get { return mRankingClass; } }

	public int RankingLevel { get { return mRankingLevel; } }

	public int Cups { get { return mCups; } }

	public bool IsFacebookLinked { get { return mIsFacebookLinked; } }

	public string Name
	{
		get { return mName; }
		set
		{
			// Strings compare by value, so assigning an equal name raises nothing; every setter
			// runs the same test, so setting Shields to 5 when it is already 5 is silent, while
			// going from 5 to 6 raises one event.
			if (mName != value)
			{
				// The field is set before NotifyChange so that handlers reading the user see the
				// new value.
				mName = value;
				NotifyChange();
			}
		}
	}

	public string CityName
	{
		get { return mCityName; }
		set
		{
			if (mCityName != value)
			{
				mCityName = value;
				NotifyChange();
			}
		}
	}

	public string Language
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage != value)
			{
				mLanguage = value;
				NotifyChange();
			}
		}
	}

	public int Shields
	{
		get { return mShields; }
		set
		{
			if (mShields != value)
			{
				mShields = value;
				NotifyChange();
			}
		}
	}

	public int Constructors
	{
		get { return mConstructors; }
		set
		{
			if (mConstructors != value)
			{
				mConstructors = value;
				NotifyChange();
			}
		}
	}

	public int GoldStored
	{
		get { return mGoldStored; }
		set
		{
			if (mGoldStored != value)
			{
				mGoldStored = value;
				NotifyChange();
			}
		}
	}

	public int ManaStored
	{
		get { return mManaStored; }
		set
		{
			if (mManaStored != value)
			{
				mManaStored = value;
				NotifyChange();
			}
		}
	}

	public string NotificationsID
	{
		get { return mNotificationsID; }
		set
		{
			if (mNotificationsID != value)
			{
				mNotificationsID = value;
				NotifyChange();
			}
		}
	}

	public bool NotificationsEnabled
	{
		get { return mNotificationsEnabled; }
		set
		{
			if (mNotificationsEnabled != value)
			{
				mNotificationsEnabled = value;
				NotifyChange();
			}
		}
	}
	#endregion

	/// <summary>
	/// With no subscriber nothing happens; an exception thrown by a handler reaches the setter's
	/// caller after the field has already changed.
	/// </summary>
	private void NotifyChange()
	{
		if (OnUserChanged != null)
		{
			OnUserChanged(this);
		}
	}
}
