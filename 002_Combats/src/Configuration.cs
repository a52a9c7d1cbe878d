using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the nine configuration documents. Initialize gets their versions from the backend and loads
/// each one, from the disk copy when its version is current, else from the backend.
/// </summary>
public class Configuration : Singleton<Configuration>
{
	public static readonly string RELATIVE_PATH = "/Configuration/";

	private static readonly int TOTAL_DOCUMENTS = 9;

	public LoadingProgressEvent OnProgressChange;

	public UnityEvent OnInitialized = new UnityEvent();
	public UnityEvent OnErrorDuringInitialization = new UnityEvent();

	Localisation mLocalization;
	BuildingsConfiguration mBuildings;
	ConversionValues mConversionValues;
	HeroesBundle mHeroesBundle;
	TrainHeroes mHeroesTrainingCost;
	TrainPlayers mFightersTrainingCost;
	SellFighters mSellFighters;
	Rankings mRankings;
	Constructors mConstructors;

	bool mInitializing;
	bool mInitialized;

	int mDocumentsLoaded;

	// Callbacks of an earlier or failed initialization are ignored
	int mInitialization;

	protected Configuration()
	{
	}

	//Properties
	public Localisation Localization { get { return mLocalization; } }
	public BuildingsConfiguration Buildings { get { return mBuildings; } }
	public ConversionValues ConversionValues { get { return mConversionValues; } }
	public HeroesBundle HeroesBundle { get { return mHeroesBundle; } }
	public TrainHeroes HeroesTrainingCost { get { return mHeroesTrainingCost; } }
	public TrainPlayers FightersTrainingCost { get { return mFightersTrainingCost; } }
	public SellFighters SellFighters { get { return mSellFighters; } }
	public Rankings Rankings { get { return mRankings; } }
	public Constructors Constructors { get { return mConstructors; } }

	public bool IsInitialized { get { return !mInitializing && mInitialized; } }
	public bool IsInitializing { get { return mInitializing; } }

	/// <summary>
	/// The gold the user can store: the gold cap of the user's stadium level.
	/// </summary>
	public int PlayerMaxGoldCap
	{
		get
		{
			Building stadium = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium);
			int stadiumLevel = (stadium.Level < 0) ? 0 : stadium.Level;

			return mBuildings.GetConfiguration(BuildingType.Stadium).LevelProperties[stadiumLevel].GetStoreCap(Resource.Gold);
		}
	}

	/// <summary>
	/// Loads the configuration documents. The events are raised later, once the backend answers.
	/// </summary>
	/// <param name="force">If true, it loads them again even if it has been done or is being done</param>
	public void Initialize(bool force = false)
	{
		if (!mInitialized && !mInitializing || force)
		{
			mInitializing = true;
			mDocumentsLoaded = 0;
			int initialization = ++mInitialization;

			Directory.CreateDirectory(Application.persistentDataPath + RELATIVE_PATH);

			Backend.Instance.ConfigurationVersion((response, versions) =>
			{
				if (initialization == mInitialization)
				{
					if (response.Status == ResponseStatus.OK)
					{
						OnVersionsRetrieved(versions);
					}
					else
					{
						OnDocumentError();
					}
				}
			});
		}
	}

	void OnVersionsRetrieved(ConfigurationVersion versions)
	{
		ReportProgress();

		Load(new LocalizationLoader(), versions.Texts, document => mLocalization = document);
		Load(new BuildingsConfigurationLoader(), versions.Buildings, document => mBuildings = document);
		Load(new ConversionValuesLoader(), versions.ConversionValues, document => mConversionValues = document);
		Load(new HeroesBundleLoader(), versions.HeroesBundle, document => mHeroesBundle = document);
		Load(new TrainHeroesLoader(), versions.TrainHeroes, document => mHeroesTrainingCost = document);
		Load(new TrainPlayersLoader(), versions.TrainPlayers, document => mFightersTrainingCost = document);
		Load(new SellFightersLoader(), versions.SellFighters, document => mSellFighters = document);
		Load(new RankingsLoader(), versions.Rankings, document => mRankings = document);
		Load(new ConstructorsLoader(), versions.Constructors, document => mConstructors = document);
	}

	void Load<T>(ConfigurationLoader<T> loader, int version, Action<T> store) where T : ConfigurationData
	{
		int initialization = mInitialization;

		loader.LoadXml(version, (sender, document) =>
		{
			if (initialization == mInitialization)
			{
				if (document != null)
				{
					store(document);
					OnDocumentLoaded();
				}
				else
				{
					OnDocumentError();
				}
			}
		});
	}

	void OnDocumentLoaded()
	{
		mDocumentsLoaded++;
		ReportProgress();

		if (mDocumentsLoaded >= TOTAL_DOCUMENTS)
		{
			mInitializing = false;
			mInitialized = true;
			if (OnInitialized != null)
				OnInitialized.Invoke();
		}
	}

	void OnDocumentError()
	{
		// The documents still on their way belong to this failed initialization
		mInitialization++;
		mInitializing = false;
		if (OnErrorDuringInitialization != null)
			OnErrorDuringInitialization.Invoke();
	}

	void ReportProgress()
	{
		if (OnProgressChange != null)
			OnProgressChange((float)mDocumentsLoaded / TOTAL_DOCUMENTS);
	}
}
