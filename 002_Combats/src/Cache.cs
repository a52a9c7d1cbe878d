using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Cache : Singleton<Cache>
{
	public LoadingProgressEvent OnProgressChange;

	public UnityEvent OnInitialized = new UnityEvent();
	public BackendResponseEvent OnErrorDuringInitialization = new BackendResponseEvent();
	public BackendResponseEvent OnBackendError = new BackendResponseEvent();
	
	public static readonly string USER_ID_KEY = "RM IMPERIVM";
	public static readonly string ANDROID_CODE = "adr";
	public static readonly string IPHONE_CODE = "iph";

	//Users
	User mUser;

	//Buildings
	List<Building> mBuildings;
	public BuildingEvent OnBuildingStart = new BuildingEvent();
	public BuildingEvent OnBuildingConstructionRejected = new BuildingEvent();
	public BuildingEvent OnBuildingFinish = new BuildingEvent();

	//Resources
	public ResourceEvent OnResourceCollected = new ResourceEvent();

	//UserInfo
	/// <summary>
	/// When something from the User is changed (Throws an event for each callback-change. So if the client uses the Backend-Calls
	/// set as callback and then OnChange, it will be called twice)
	/// </summary>
	public UnityEvent OnUserChangeName = new UnityEvent();

	//Users and Fighters
	Team mTeam;
	public FighterEvent OnFighterChange = new FighterEvent();
	public FighterEvent OnFighterTrainingChange = new FighterEvent();
	public FighterEvent OnFighterHealed = new FighterEvent();

	public TrainingEvent OnTrainingStarted = new TrainingEvent();
	public TrainingEvent OnTrainingRejected = new TrainingEvent();
	public TrainingEvent OnTrainingFinished = new TrainingEvent();

	//Team Formations
	public TeamFormationEvent OnFormationChanged = new TeamFormationEvent();
	public SwapFightersEvent OnFightersSwapped = new SwapFightersEvent();
	public SwapFightersEvent OnReplaceFighter = new SwapFightersEvent();

	//Missions
	List<Mission> mMissions;
	public MissionsEvent OnMissionsRefreshed = new MissionsEvent();

	//Village Attacks
	List<BattleReport> mVillageAttacks;

	//Battle Reports
	List<BattleReport> mBattleReports;

	//Error battles (Duel exception)
	List<BattleReport> mErrorBattles;

	//Tutorial steps completed
	HashSet<TutorialStep> mTutorialsCompleted;
	public TutorialEvent OnTutorialCompleted = new TutorialEvent();

	//Avatar
	TextureWrapper mAvatar;
	public AvatarEvent OnAvatarChanged = new AvatarEvent();

	//Promo
	Promo mPromo;

	//Command Pattern
	Dictionary<CommandGroup , List<Command>> mCommands = new Dictionary<CommandGroup , List<Command>>();

	//Processes
	List<ConstructionProcess> mConstructionProcesses = new List<ConstructionProcess>();
	List<TrainingProcess> mTrainingProcesses = new List<TrainingProcess>();

	//Counters
	int mAvailableTrainingSlots;
	int mTotalTrainingSlots;

	bool mInitializing;
	bool mInitialized;

	int mBackendCallsInitializing;

	//Server Time
	TimeSpan mServerTimeDifference;
	public DateTime BackendUtcNow { get { return DateTime.UtcNow + mServerTimeDifference; } }
	public TimeSpan ServerTimeDifference { get { return mServerTimeDifference; } }

	protected Cache()
	{
	}

	//Properties
	public User User { get { return mUser; } }

	public List<Building> Buildings { get { return new List<Building>(mBuildings); } }

	public Team Team { get { return mTeam; } }

	public List<Mission> Missions { get { return new List<Mission>(mMissions); } }

	public List<BattleReport> VillageAttacks { get { return new List<BattleReport>(mVillageAttacks); } }
	public List<BattleReport> BattleReports { get { return new List<BattleReport>(mBattleReports); } }
	public List<BattleReport> ErrorBattles { get { return new List<BattleReport>(mErrorBattles); } }

	public HashSet<TutorialStep> TutorialsCompleted { get { return new HashSet<TutorialStep>(mTutorialsCompleted); } }

	private static readonly int TOTAL_BACKEND_CALLS_TO_INIT = 3;
	public Texture2D Avatar { get { return mAvatar.Texture; } }

	public Promo Promo { get { return mPromo; } }

	public bool IsInitialized { get { return !mInitializing && mInitialized; } }
	public bool IsInitializing { get { return mInitializing; } }

	//Processes
	public int FreeConstructors { get { return User.Constructors - mConstructionProcesses.Count; } }

	public List<ConstructionProcess> ConstructionProcesses { get { return new List<ConstructionProcess>(mConstructionProcesses); } }
	public List<TrainingProcess> TrainingProcesses { get { return new List<TrainingProcess>(mTrainingProcesses); } }

	public int FreeTrainingSlots { get { return mAvailableTrainingSlots - mTrainingProcesses.Count; } }
	public int AvailableTrainingSlots { get { return mAvailableTrainingSlots; } }
	public int TotalTrainingSlots { get { return mTotalTrainingSlots; } }
	
	/// <summary>
	/// Cache initialization method, retrieves user and game information from the backend, including buildings and fighters, it also
	/// calculates running processes in the game state
	/// </summary>
	/// <param name="force">If true, this method will initialize without checking if it has been done yet. Easyfor debuggin</param>
	[ContextMenu("Initialize")]
	public void Initialize ( bool force = false )
	{
		if (!mInitialized && !mInitializing || force)
		{
			if (mInitialized || mInitializing)
				Debug.LogWarning("You are trying to initialize the Cache twice!!! This may lead to unexpected behaviours.");

			mInitializing = true;

			RemoveProcesses();
			
			//We clean and initialize the command queues
			mCommands = new Dictionary<CommandGroup , List<Command>>();
			
			Array commandGroups = Enum.GetValues(typeof(CommandGroup));
			foreach ( object commandGroup in commandGroups )
				mCommands[ (CommandGroup)commandGroup ] = new List<Command>();


			string deviceID = GetUserID();
			string language = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
			string systemCode = string.Empty;

#if UNITY_ANDROID
			systemCode = ANDROID_CODE;
#else

            systemCode = IPHONE_CODE;

#endif
            Backend.Instance.UserCheck(deviceID, language, systemCode, UserTags.GenerateUserTags(), OnUserChecked);
		}
	}

	//Users
	public void UserSetName(string newName, Action<BackendResponse, string> callback = null)
	{
		Command command = new UserSetNameCommand(mUser, newName, callback);
		LaunchCommand(command);
	}

    public void UserSetCityName(string newCityName)
    {
        Command command = new UserSetCityNameCommand(mUser, newCityName);

        LaunchCommand(command);
    }

	public void UserSetLanguage(string newLanguage, Action<BackendResponse, string> callback = null)
	{
		Command command = new UserSetLanguageCommand(mUser, newLanguage, callback);
		LaunchCommand(command);
	}

	public void UserNotificationsRegister ( string notificationsID, Action<BackendResponse, bool> callback = null )
	{
		Command command = new UserRegisterNotificationsCommand(mUser, notificationsID, callback);
		LaunchCommand(command);
	}

	public void UserEnableNotifications ( bool enable, Action<BackendResponse, bool> callback = null )
	{
		Backend.Instance.UserEnableNotifications(mUser.DeviceID, enable, callback);
	}

	public void UserSetActive ( bool active, bool immediate = true, Action<BackendResponse, bool> callback = null )
	{
		Backend.Instance.UserSetActive(mUser.DeviceID, active, immediate, callback);
	}

	public void UserInAttack ( Action<BackendResponse, bool> callback )
	{
		Backend.Instance.UserInAttack(mUser.DeviceID, callback);
	}

	public void UserSetAvatar ( Texture2D avatar, Action<BackendResponse, Texture2D> callback = null )
	{
		Command command = new UserSetAvatarCommand(mUser, mAvatar, avatar);
		LaunchCommand(command);
		if (callback != null)
		{
			//Subscribed after the Cache's own handlers, so it runs after them, as a command's custom callback does
			command.OnCommitted += (committed, response) => callback(response, mAvatar.Texture);
			command.OnBackendError += (failed, response) => callback(response, null);
		}
	}

	//Building
	/// <summary>
	/// Constructs a new building and starts the construction Process
	/// </summary>
	/// <param name="type">BuildingType for the Building to be constructed</param>
	/// <param name="position">Where? Pretty self explainatory</param>
	/// <param name="payWithShieldsIfNeeded">If the user has no constructors left and this is true, the user will pay to construct</param>
	public void NewBuilding(BuildingType type, int2 position, bool payWithShieldsIfNeeded = true)
	{
		// This instance is only used to get the values, it is not used to replace the existing building
		BuildingConfiguration config = Configuration.Instance.Buildings.GetConfiguration(type);
		Building newBuilding;
		if (config.Function == BuildingFunction.ResourceGenerator)
		{
			ResourceGeneratorUpgrade lvl = config.LevelProperties[0] as ResourceGeneratorUpgrade;
			Resource resource = lvl.GetAvailableResourcesProduction()[0];
			newBuilding = new ResourceGenerator(Building.VIRTUAL_ID, type, -1, position, false, BackendUtcNow,
				BackendUtcNow, resource, BackendUtcNow, 0);
		}else
		{
			newBuilding = new Building( Building.VIRTUAL_ID, type, -1, position, false, BackendUtcNow, BackendUtcNow );
		}
		
		Command command = new BuildingStartCommand( newBuilding, 0, mBuildings, payWithShieldsIfNeeded );
			LaunchCommand( command );
		}

	/// <summary>
	/// Upgrades an existing building and starts the construction process, does not check how many constructors it has nor if it's available
	/// or not
	/// </summary>
	/// <param name="building"></param>
	/// <param name="payWithShieldsIfNeeded"></param>
	public void UpgradeBuilding(Building building, bool payWithShieldsIfNeeded = true)
	{
		Command command = new BuildingStartCommand( building, building.Level + 1, mBuildings, payWithShieldsIfNeeded );
		LaunchCommand( command );
	}

	public void FinishBuilding(Building building)
	{
		Command command = new BuildingFinishCommand(building, User, mConstructionProcesses.Find( x => x.Building == building ));
		LaunchCommand( command );
	}

	public void BuyConstructor()
	{
		Command command = new BuildingBuyConstructorCommand(User, 1);
		LaunchCommand( command );
	}

	//Resources
	public void CollectResources(ResourceGenerator building)
	{
		Command command = new ResourceCollectCommand( building, User );
		LaunchCommand( command );
	}

	//Team
	public void FighterHeal(Fighter fighter, bool payWithShieldsIfNeeded = true)
	{
		Command command = new FighterHealCommand(fighter, payWithShieldsIfNeeded);
		LaunchCommand( command );
	}

	public void FighterTrain(Fighter fighter, Attribute attribute, bool payWithShieldsIfNeeded = true)
	{
		Command command = new FighterTrainCommand( fighter, attribute, payWithShieldsIfNeeded );
		LaunchCommand( command );
	}

	public void FighterFinishTraining(Fighter fighter)
	{
		Command command = new FighterFinishTrainingCommand( fighter, mTrainingProcesses.Find( x => x.Fighter == fighter ) );
		LaunchCommand( command );
	}

	public void FighterSwap(Fighter fighterA, Fighter fighterB)
	{
		Command command = new FighterSwapCommand( fighterA, fighterB );
		LaunchCommand( command );
	}

	public void SetTeamFormation(Formation formation)
	{
		Command command = new TeamSetFormationCommand(User, formation, mTeam);
		LaunchCommand( command );
	}

	public void AddShields(int amount)
	{
		mUser.Shields += amount;
	}

	public void AddGold(int amount)
	{
		mUser.GoldStored += amount;
	}

	public void BuyHero(HeroDefinition hero, Fighter fighterToSell, HeroesQuarryCurrency currency)
	{
		Command command = new HeroBuyCommand(hero, fighterToSell, currency, mTeam, true);
		LaunchCommand(command);
	}

	public void UpdateMissionList( Action<BackendResponse, List<Mission>> callback )
	{
		Backend.Instance.MissionsGet(GetUserID(), (response, missions) =>
		                             {
			if (response.Status == ResponseStatus.OK)
			{
				mMissions = missions;
				callback(response, missions);
			}else
			{
				callback(response, mMissions);
			}
			if (OnMissionsRefreshed != null)
				OnMissionsRefreshed.Invoke(Missions);
		});
	}

	public void GetMissionReward(string missionID, Action<BackendResponse, Mission> callback)
	{
		Backend.Instance.MissionsClaim(GetUserID(), missionID, (response, nextMission) =>
		{
			if (response.Status == ResponseStatus.OK)
			{
				for (int i = 0; i < mMissions.Count; ++i)
				{
					if (mMissions[i].ID == missionID)
					{
						switch (mMissions[i].RewardType)
						{
						case Resource.Gold:
							AddGold(mMissions[i].RewardQuantity);
							break;
							
						case Resource.Shields:
							AddShields(mMissions[i].RewardQuantity);
							break;
							
						default:
							Debug.LogError("Reward type in mission reward claim not implemented");
							break;
							
						}
						mMissions[i] = nextMission;
						break;
					}
				}
			}
			callback(response, nextMission);
			if (OnMissionsRefreshed != null)
				OnMissionsRefreshed.Invoke(Missions);
		});
	}

	public void CompleteTutorial(TutorialStep step)
	{
		Command command = new TutorialCompleteCommand(step, mTutorialsCompleted);
		LaunchCommand( command );
	}

	public ConstructionProcess FindConstructionProcess(Building building)
	{
		return mConstructionProcesses.Find(x => x.Building == building);
	}

	public ConstructionProcess AddConstructionProcess(Building building)
	{
		ConstructionProcess process = gameObject.AddComponent<ConstructionProcess>();
		process.Init(building);
		SubscribeToConstructionProcess(process);
		mConstructionProcesses.Add(process);

		return process;
	}

	void OnConstructionProcessFinish(Process<Building> process)
	{
		UnsubscribeToConstructionProcess( process as ConstructionProcess );
		mConstructionProcesses.Remove( process as ConstructionProcess );
		if (OnBuildingFinish != null)
			OnBuildingFinish.Invoke(process as ConstructionProcess);

		Destroy(process);
	}

	void OnConstructionProcessCancelled(Process<Building> process)
	{
		UnsubscribeToConstructionProcess( process as ConstructionProcess );
		mConstructionProcesses.Remove( process as ConstructionProcess );
		if (OnBuildingFinish != null)
			OnBuildingFinish.Invoke(process as ConstructionProcess);
		
		Destroy(process);
	}

	void SubscribeToConstructionProcess(ConstructionProcess process)
	{
		process.OnProcessFinished += OnConstructionProcessFinish;
		process.OnProcessCanceled += OnConstructionProcessCancelled;
	}

	void UnsubscribeToConstructionProcess(ConstructionProcess process)
	{
		process.OnProcessFinished -= OnConstructionProcessFinish;
		process.OnProcessCanceled -= OnConstructionProcessCancelled;
	}
		
	public TrainingProcess FindTrainingProcess(Fighter fighter)
	{
		return mTrainingProcesses.Find(x => x.Fighter == fighter);
	}

	public TrainingProcess AddTrainingProcess(Fighter fighter)
	{
		TrainingProcess process = gameObject.AddComponent<TrainingProcess>();
		process.Init(fighter);
		SubscribeToTrainingProcess(process);
		mTrainingProcesses.Add(process);

		return process;
	}

	void OnTrainingProcessFinish(Process<Fighter> process)
	{
		UnsubscribeToTrainingProcess( process as TrainingProcess );
		mTrainingProcesses.Remove( process as TrainingProcess );
		if (OnTrainingFinished != null)
			OnTrainingFinished.Invoke(process as TrainingProcess);
		
		Destroy(process);
	}

	void OnTrainingProcessCancelled(Process<Fighter> process)
	{
		UnsubscribeToTrainingProcess( process as TrainingProcess );
		mTrainingProcesses.Remove( process as TrainingProcess );
		if (OnTrainingFinished != null)
			OnTrainingFinished.Invoke(process as TrainingProcess);
		
		Destroy(process);
	}

	void SubscribeToTrainingProcess(TrainingProcess process)
	{
		process.OnProcessFinished += OnTrainingProcessFinish;
		process.OnProcessCanceled += OnTrainingProcessCancelled;
	}

	void UnsubscribeToTrainingProcess(TrainingProcess process)
	{
		process.OnProcessFinished -= OnTrainingProcessFinish;
		process.OnProcessCanceled -= OnTrainingProcessCancelled;
	}

	void LaunchCommand ( Command command )
	{
		SubscribeToCommand(command);
		command.Execute();
		QueueCommand(command);
	}

	void QueueCommand ( Command command )
	{
		mCommands[ command.CommandGroup ].Add(command);
		
		//Only launch backend call if there are no currently running calls of this type (safe)
		if (mCommands[ command.CommandGroup ].Count == 1)
			command.Communicate(0);
	}

	void OnCommandCommitted ( Command command, BackendResponse response )
	{
		SetBackendUtcNow(response.Timestamp);
		
		List<Command> pendingCommands = mCommands[ command.CommandGroup ];
		pendingCommands.Remove(command);
		
		if (pendingCommands.Count > 0)
			pendingCommands[0].Communicate(0);
		
		UnsubscribeToCommand(command);
	}

	void OnCommandBackendError ( Command command, BackendResponse response )
	{
		Debug.LogError( "Backend Error [" + response.Code + "] : " + response.Text + " (" + response.Content + ")", this );

		//Set Backend time
		SetBackendUtcNow(response.Timestamp);

		List<Command> pendingCommands = mCommands[ command.CommandGroup ];
		
		//We revert all the processed commands
		for(int i = pendingCommands.Count - 1; i >= 0; i--)
		{
			Command commandToRevert = pendingCommands[i];
			commandToRevert.Undo();
			pendingCommands.RemoveAt(i);
			UnsubscribeToCommand(commandToRevert);
		}
	}

	void SubscribeToCommand ( Command command )
	{
		command.OnCommitted += OnCommandCommitted;
		command.OnBackendError += OnCommandBackendError;
	}

	void UnsubscribeToCommand ( Command command )
	{
		command.OnCommitted -= OnCommandCommitted;
		command.OnBackendError -= OnCommandBackendError;
	}

	void OnBuildingConstructionEvent(ConstructionProcess process)
	{
		if (process.Building.Type == BuildingType.TrainCircus)
			UpdateTrainingInfo();
	}

	void SubscribeToTrainingConstructions()
	{
		OnBuildingStart.AddListener( OnBuildingConstructionEvent );
		OnBuildingFinish.AddListener( OnBuildingConstructionEvent );
		OnBuildingConstructionRejected.AddListener( OnBuildingConstructionEvent );
	}

	void UnsubscribeToTrainingConstructions()
	{
		OnBuildingStart.RemoveListener( OnBuildingConstructionEvent );
		OnBuildingFinish.RemoveListener( OnBuildingConstructionEvent );
		OnBuildingConstructionRejected.RemoveListener( OnBuildingConstructionEvent );
	}

	void SetBackendUtcNow( DateTime backendTime )
	{
		if (backendTime != DateTime.MinValue)
			mServerTimeDifference = backendTime - DateTime.UtcNow;
	}

	// Training information counters. Pretty useful for optimization and time saving
	int GetFreeTrainingSlots()
	{
		int freeSlots = 0;
		List<Building> trainers = mBuildings.FindAll( x => x.Type == BuildingType.TrainCircus );
		for (int i = 0; i < trainers.Count; i++)
		{
			Building trainer = trainers[i];
			if (!trainer.IsBeingBuilt)
				freeSlots += trainer.Level + 1;
		}

		return freeSlots;
	}

	int GetTotalTrainingSlots()
	{
		int slots = 0;
		List<Building> trainers = mBuildings.FindAll( x => x.Type == BuildingType.TrainCircus );
		for (int i = 0; i < trainers.Count; i++)
		{
			Building trainer = trainers[i];
			slots += trainer.Level + 1;
		}
		
		return slots;
	}

	void UpdateTrainingInfo()
	{
		mAvailableTrainingSlots = GetFreeTrainingSlots();
		mTotalTrainingSlots = GetTotalTrainingSlots();
	}

	#region Static Methods

	/// <summary>
	/// Gets the device unique identifier, which is used as the user identifier
	/// </summary>
	public static string GetUserID()
	{
		string identifier = DeviceIdentifierHelper.GetDeviceUniqueIdentifier(false);
		
		return identifier;
	}

	#endregion

	private void RemoveProcesses()
	{
		//We cancel the running processes
		if (mConstructionProcesses != null)
		{
			while (mConstructionProcesses.Count > 0)
			{
				mConstructionProcesses[0].CancelProcess();
			}
		}
		if (mTrainingProcesses != null)
		{
			while (mTrainingProcesses.Count > 0)
			{
				mTrainingProcesses[0].CancelProcess();
			}
		}
	}

	#region Callbacks

	void OnUserChecked(BackendResponse response, bool result)
	{
		if (response.Status == ResponseStatus.OK)
		{
			SetBackendUtcNow(response.Timestamp);
			mBackendCallsInitializing = 0;
            Backend.Instance.UserGet(GetUserID(), OnUserRetrieved);
			Backend.Instance.UserView(GetUserID(), OnUserDataRetrieved);

			AvatarHandler handler = new AvatarHandler();
			handler.LoadAvatar(GetUserID(), false, OnAvatarRetrieved, true, true, false);
			handler.CleanUp(-1);
		}else
		{
			mInitializing = false;
			if (OnErrorDuringInitialization != null)
				OnErrorDuringInitialization.Invoke(response);
		}
	}

	void OnBackendCallFinished()
	{
		mBackendCallsInitializing++;
		if (mBackendCallsInitializing >= TOTAL_BACKEND_CALLS_TO_INIT)
		{
			mInitializing = false;
			mInitialized = true;
			UpdateTrainingInfo();
			SubscribeToTrainingConstructions();
			if (OnInitialized != null)
				OnInitialized.Invoke();
		}else
		{
			if (OnProgressChange != null)
				OnProgressChange((float)mBackendCallsInitializing / TOTAL_BACKEND_CALLS_TO_INIT);
		}
	}

	void OnBackendCallError(BackendResponse response)
	{
		if (OnBackendError != null)
			OnBackendError.Invoke(response);
	}

	void OnUserRetrieved(BackendResponse response, User user)
	{
		SetBackendUtcNow(response.Timestamp);
		
		if (response.Status == ResponseStatus.OK)
		{
			mUser = user;
			OnBackendCallFinished();
		}else
		{
			mInitializing = false;
			if (OnErrorDuringInitialization != null)
				OnErrorDuringInitialization.Invoke(response);
		}
	}

	void OnUserDataRetrieved(BackendResponse response, UserData userData)
	{
		SetBackendUtcNow(response.Timestamp);
		
		if (response.Status == ResponseStatus.OK)
		{
			mTeam = userData.Team;
			mBuildings = userData.Buildings;
			mMissions = userData.Missions;
			mVillageAttacks = userData.VillageAttacks;
			mBattleReports = userData.BattleReports;
			mErrorBattles = userData.ErrorBattles;
			mTutorialsCompleted = userData.TutorialsCompleted;
			mPromo = userData.Promo;

			GenerateProcesses(mBuildings, mTeam.Fighters);

			OnBackendCallFinished();
		}else
		{
			mInitializing = false;
			if (OnErrorDuringInitialization != null)
				OnErrorDuringInitialization.Invoke(response);
		}
	}

	void OnAvatarRetrieved(Texture2D avatar)
	{
		mAvatar = new TextureWrapper(avatar);
		OnBackendCallFinished();
	}

	#endregion

	void GenerateProcesses(List<Building> buildingList, List<Fighter> fighterList)
	{
		for(int i = 0; i < buildingList.Count; ++i)
		{
			Building building = buildingList[i];
			if (building.IsBeingBuilt)
				AddConstructionProcess(building);
		}

		for(int i = 0; i < fighterList.Count; ++i)
		{
			Fighter fighter = fighterList[i];
			if (fighter.IsTraining)
				AddTrainingProcess(fighter);
		}
	}
}
