/*
 * Runs a first-play tutorial as a chain of steps whose progress is kept in
 * Cache.Instance.TutorialsCompleted. OnEnable subscribes to events from the cache, the HUD, the
 * building submenu, the upgrade dialog and the battle dialogs. Each handler reads the completed
 * set and launches the first step that is still missing. A step limits what the player can touch,
 * shows localized text through TutorialPanel, and points a hand at the target. It then hooks a
 * listener that calls CompleteTutorial and launches the next step. Awake must cache the Village,
 * and Init decides whether the tutorial runs at all.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Tutorial : Singleton<Tutorial>
{
    /// <summary>
    /// Persisted step identifiers, converted by ParseTutorialStep and ToString. The last five
    /// values carry a SANDBOX_ prefix that their constant names lack, so stored text must use the
    /// values, not the names.
    /// </summary>
    public const string PRESENTATION = "PRESENTATION";
    public const string COLLECT_GOLD = "COLLECT_GOLD";
    public const string REBUILD_STADIUM = "REBUILD_STADIUM";
    public const string FINISH_STADIUM = "FINISH_STADIUM";
    public const string OPEN_STADIUM = "OPEN_STADIUM";
    public const string DEPLOY_PLAYER_IN_FIELD = "DEPLOY_PLAYER_IN_FIELD";
    public const string CHANGE_ALINEATION = "CHANGE_ALINEATION";
    public const string FIRST_ATTACK = "FIRST_ATTACK";
    public const string BUILD_MANA_EXTRACTOR = "BUILD_MANA_EXTRACTOR";
    public const string FINISH_MANA_EXTRACTOR = "FINISH_MANA_EXTRACTOR";
    public const string COLLECT_MANA = "COLLECT_MANA";
    public const string HEAL_PLAYERS = "HEAL_PLAYERS";
    public const string FINISH_TUTORIAL = "FINISH_TUTORIAL";
    public const string HEROES_QUARRY = "HEROES_QUARRY";
	public const string BUY_CONSTRUCTORS = "SANDBOX_BUY_CONSTRUCTORS";
	public const string HEROES_QUARRY_OPENED = "SANDBOX_HEROES_QUARRY_OPENED";
	public const string TRAINING_CIRCUS_BUILT = "SANDBOX_TRAINING_CIRCUS_BUILT";
	public const string FIGHTER_TRAINING = "SANDBOX_FIGHTER_TRAINING";
	public const string STADIUM_UPGRADED = "SANDBOX_STADIUM_UPGRADED";

	/// <summary>
	/// Found once in Awake. Every step reads mVillage.BuildingLots, so the steps depend on Awake
	/// having run first.
	/// </summary>
	private Village mVillage;
    /// <summary>
    /// Set to true only in OnRankingChangeDialogClear. OnMenuShown reads it to decide whether
    /// opening the Tutorial menu may launch the mana extractor construction step.
    /// </summary>
    private bool mLaunchStep17;

    /// <summary>
    /// Raised once, from the callback of LaunchFinishTutorialStep, after FinishTutorial has been
    /// recorded.
    /// </summary>
    public UnityEvent OnTutorialFinished = new UnityEvent();

	/// <summary>
	/// Every event handler returns early while this is false. Init sets it from the saved progress,
	/// and LaunchFinishTutorialStep clears it.
	/// </summary>
	public bool TutorialEnabled = true;

	/// <summary>
	/// Localization keys passed to Configuration.Instance.Localization.GetText. They must match the
	/// localization table exactly, including the differing infixes.
	/// </summary>
	public static readonly string PRESENTATION_STEP = "700.text.tutorial.01";
	public static readonly string COLLECT_GOLD_STEP = "700.text.tutorial.02";
	public static readonly string STADIUM_REBUILD_STEP = "700.text.tutorial.03";
	public static readonly string FINISH_STADIUM_STEP = "700.text.tutorial.04";
	public static readonly string OPEN_STADIUM_STRING = "700.text.tutorial.05";
	public static readonly string SWAP_FIGHTERS_0 = "700.text.tutorial.05.02";
	public static readonly string SWAP_FIGHTERS_1 = "700.text.tutorial.06";
	public static readonly string SWITCH_FORMATION = "700.text.tutorial.07";
	public static readonly string GO_TO_BATTLE = "700.text.tutorial.08";
	public static readonly string CONSTRUCT_MANA_EXTRACTOR_0 = "700.text.tutorial.30";
	public static readonly string CONSTRUCT_MANA_EXTRACTOR_1 = "700.txt.tutorial.31";
	public static readonly string FINISH_MANA_EXTRACTOR_STEP = "700.txt.tutorial.32";
	public static readonly string COLLECT_MANA_STEP = "700.txt.tutorial.33";
	public static readonly string HEAL_FIGHTERS_STRING = "700.txt.tutorial.34";
	public static readonly string FINISH_TUTORIAL_STRING = "700.txt.tutorial.35";

	/// <summary>
	/// Compared with StadiumFighter.mFighter.ID in LaunchSwapFighters. If no fighter has this ID,
	/// that step logs an error and hooks no drag listener.
	/// </summary>
	private static readonly string BACKUP_FIGHTER_TO_SWAP = "player-15";
	/// <summary>
	/// In the formation step, only the toggle for this formation stays interactable and gets the
	/// hand.
	/// </summary>
	private static readonly Formation FORMATION_TO_SELECT = Formation.Offensive;

	/// <summary>
	/// Maps a stored step string to the enum by exact, case-sensitive match. Anything else,
	/// including null, falls to Unknown. For example, "SANDBOX_BUY_CONSTRUCTORS" gives
	/// SandboxBuyConstructors, while "BUY_CONSTRUCTORS" gives Unknown.
	/// </summary>
	public static TutorialStep ParseTutorialStep(string step)
    {
        TutorialStep result = TutorialStep.Unknown;

        switch (step)
		{
		case PRESENTATION:				result = TutorialStep.Presentation; break;
		case COLLECT_GOLD:				result = TutorialStep.CollectGold; break;
		case REBUILD_STADIUM:			result = TutorialStep.RebuildStadium; break;
        case FINISH_STADIUM:            result = TutorialStep.FinishStadium; break;
		case OPEN_STADIUM:				result = TutorialStep.OpenStadium; break;
		case DEPLOY_PLAYER_IN_FIELD:	result = TutorialStep.DeployPlayerInField; break;
        case CHANGE_ALINEATION:			result = TutorialStep.ChangeAlineation; break;
		case FIRST_ATTACK:				result = TutorialStep.FirstAttack; break;
        case BUILD_MANA_EXTRACTOR:		result = TutorialStep.BuildManaExtractor; break;
		case FINISH_MANA_EXTRACTOR:		result = TutorialStep.FinishManaExtractor; break;
        case COLLECT_MANA:				result = TutorialStep.CollectMana; break;
		case HEAL_PLAYERS:				result = TutorialStep.HealPlayers; break;
        case FINISH_TUTORIAL:			result = TutorialStep.FinishTutorial; break;
		case HEROES_QUARRY:				result = TutorialStep.HeroesQuarry; break;
		case BUY_CONSTRUCTORS:			result = TutorialStep.SandboxBuyConstructors; break;
		case HEROES_QUARRY_OPENED:		result = TutorialStep.SandboxHeroesQuarryOpened; break;
		case TRAINING_CIRCUS_BUILT:		result = TutorialStep.SandboxTrainingCircusBuilt; break;
		case FIGHTER_TRAINING:			result = TutorialStep.SandboxFighterTraining; break;
		case STADIUM_UPGRADED:			result = TutorialStep.SandboxStadiumUpgraded; break;
		default: break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseTutorialStep: ParseTutorialStep(ToString(s)) returns s for every mapped
	/// step. Unknown and any unmapped value return null.
	/// </summary>
	public static string ToString(TutorialStep step)
	{
		string result = null;
		switch (step) 
		{
			case TutorialStep.Presentation:				result = PRESENTATION; break;
			case TutorialStep.CollectGold:				result = COLLECT_GOLD; break;
			case TutorialStep.RebuildStadium:			result = REBUILD_STADIUM; break;
			case TutorialStep.FinishStadium:			result = FINISH_STADIUM; break;
			case TutorialStep.OpenStadium:				result = OPEN_STADIUM; break;
			case TutorialStep.DeployPlayerInField:		result = DEPLOY_PLAYER_IN_FIELD; break;
			case TutorialStep.ChangeAlineation:			result = CHANGE_ALINEATION; break;
			case TutorialStep.FirstAttack:				result = FIRST_ATTACK; break;
			case TutorialStep.BuildManaExtractor:		result = BUILD_MANA_EXTRACTOR; break;
			case TutorialStep.FinishManaExtractor:		result = FINISH_MANA_EXTRACTOR; break;
			case TutorialStep.CollectMana:				result = COLLECT_MANA; break;
			case TutorialStep.HealPlayers:				result = HEAL_PLAYERS; break;
			case TutorialStep.FinishTutorial:			result = FINISH_TUTORIAL; break;
			case TutorialStep.HeroesQuarry:				result = HEROES_QUARRY; break;
			case TutorialStep.SandboxBuyConstructors:	result = BUY_CONSTRUCTORS; break;
			case TutorialStep.SandboxHeroesQuarryOpened:result = HEROES_QUARRY_OPENED; break;
			case TutorialStep.SandboxTrainingCircusBuilt:result = TRAINING_CIRCUS_BUILT; break;
			case TutorialStep.SandboxFighterTraining:	result = FIGHTER_TRAINING; break;
			case TutorialStep.SandboxStadiumUpgraded:	result = STADIUM_UPGRADED; break;
			default: break;
		}
		return result;
	}

	/// <summary>
	/// Caches the scene's Village before OnEnable and before any step can read BuildingLots.
	/// </summary>
	void Awake()
	{
		mVillage = FindObjectOfType<Village>();
	}

	/// <summary>
	/// Subscriptions need Cache, HudController, SubMenuController, DefaultDialogManager and
	/// BattleDialogsManager to exist when this component is enabled.
	/// </summary>
	void OnEnable()
    {	
        Cache.Instance.OnResourceCollected.AddListener(OnResourceCollected);
        Cache.Instance.OnBuildingFinish.AddListener(OnBuildingFinishedConstructing);
        HudController.Instance.OnMenuShown += OnMenuShown;
		SubMenuController.Instance.OnSubmenuOpened.AddListener(OnSubMenuOpened);
		DefaultDialogManager.Instance.OnUpgradeDialogShown.AddListener (OnUpgradeDialogShown);
        BattleDialogsManager.Instance().OnRankingChangeDialogClosed.AddListener(OnLeagueUpgradeDialogClosed);
        BattleDialogsManager.Instance().OnRankingChangeDialogClear.AddListener(OnRankingChangeDialogClear);
    }

	/// <summary>
	/// Cache listeners are removed whenever the component is disabled, with a null check in case
	/// the cache is already gone at teardown.
	/// </summary>
	void OnDisable()
	{
        if (Cache.Instance != null)
        {
            Cache.Instance.OnResourceCollected.RemoveListener(OnResourceCollected);
            Cache.Instance.OnBuildingFinish.RemoveListener(OnBuildingFinishedConstructing);
        }

        // enabled is false only when the component itself was turned off, as Init does. When
        // OnDisable comes from the GameObject being deactivated or destroyed, these two handlers
        // stay attached.
        if (enabled == false)
        {
            if (HudController.Instance != null)
                HudController.Instance.OnMenuShown -= OnMenuShown;

            if (SubMenuController.Instance != null)
                SubMenuController.Instance.OnSubmenuOpened.RemoveListener(OnSubMenuOpened);
        }
    }

	/// <summary>
	/// Must be called by the owner before play. Once FinishTutorial is recorded, it clears the flag
	/// and disables the component, so OnDisable drops its event handlers.
	/// </summary>
	public void Init()
    {
        if (Cache.Instance.TutorialsCompleted.Contains(TutorialStep.FinishTutorial))
		{
			TutorialEnabled = false;
			enabled = false;
		}
		else
		{
			TutorialEnabled = true;
		}   
    }

	/// <summary>
	/// Chooses which lots can be tapped from the first missing of three steps. Example: with
	/// CollectGold done and RebuildStadium missing, only stadium lots are interactable. After
	/// BuildManaExtractor, the lots are left as they are.
	/// </summary>
	public void PrepareBuildingLots()
	{
        HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
        List<BuildingController> buildingLots = mVillage.BuildingLots;
        if (!tutorialsCompleted.Contains(TutorialStep.CollectGold))
        {
            ActivateBuildings(buildingLots, BuildingType.GoldMine);
        }
        else if (!tutorialsCompleted.Contains(TutorialStep.RebuildStadium))
        {
            ActivateBuildings(buildingLots, BuildingType.Stadium);            
        }
        else if (!tutorialsCompleted.Contains(TutorialStep.BuildManaExtractor))
        {
            ActivateEmptyBuildingLots(buildingLots);
        }
    }

    /// <summary>
    /// A lot becomes interactable when it is empty (Building null or of type Unknown) or its type
    /// is in the extra list. With no extras, the params array is empty and IndexOf always returns
    /// -1, so only empty lots are enabled. Example: passing BuildingType.Stadium enables the empty
    /// lots plus the stadium.
    /// </summary>
    public void ActivateEmptyBuildingLots(List<BuildingController> buildingLots, params BuildingType[] additionalTypesToActivate)
    {
        for (int i = 0; i < buildingLots.Count; i++)
        {
            Building building = buildingLots[i].Building;
            if (building == null || building.Type == BuildingType.Unknown 
                || Array.IndexOf(additionalTypesToActivate, building.Type) != -1)
            {
                buildingLots[i].Interactable = true;
            }
            else
            {
                buildingLots[i].Interactable = false;
            }
        }
    }

    /// <summary>
    /// The opposite filter: only occupied lots whose type is listed become interactable, and empty
    /// lots are always disabled. Called with no types, it disables every lot.
    /// </summary>
    public void ActivateBuildings(List<BuildingController> buildings, params BuildingType[] buildingsToActivate)
	{
		for (int i = 0; i < buildings.Count; i++)
		{
			Building building = buildings[i].Building;
			if (building == null || Array.IndexOf(buildingsToActivate, building.Type) == -1)
			{
				buildings[i].Interactable = false;
			}
			else
			{
				buildings[i].Interactable = true;
			}
		}
	}

	/// <summary>
	/// Lifts every lot restriction set by the two methods above.
	/// </summary>
	public void RestoreVillage()
	{
		List<BuildingController> buildings = mVillage.BuildingLots;
		for (int i = 0; i < buildings.Count; i++)
		{
			buildings[i].Interactable = true;
		}
	}

	/// <summary>
	/// The first gold collection completes CollectGold and starts the stadium rebuild prompt. The
	/// first mana collection completes CollectMana and starts the heal prompt. Because of the
	/// completed-set checks, later collections do nothing here.
	/// </summary>
	private void OnResourceCollected(ResourceGenerator generator, int amountCollected)
	{
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            if (generator.Resource == Resource.Gold && !tutorialsCompleted.Contains(TutorialStep.CollectGold))
            {
                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.CollectGold);
                TutorialPanel.Instance.HideHand();
                StartCoroutine(LaunchStadiumRebuildStep());
            }
            else if (generator.Resource == Resource.Mana && !tutorialsCompleted.Contains(TutorialStep.CollectMana))
            {
                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.CollectMana);
                TutorialPanel.Instance.HideHand();
                StartCoroutine(LaunchHealFightersStep());
            }
        }        
	}
	
	/// <summary>
	/// Entry point of the state machine. The shown menu's type picks a branch, and each branch
	/// launches the first missing step in its fixed order.
	/// </summary>
	private void OnMenuShown(HudMenu menu)
	{
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            List<BuildingController> buildings = mVillage.BuildingLots;
            if (menu.GetMenuType() == MenuType.Tutorial)
            {
                BuildingController stadium = buildings.Find(x => x.Building != null && x.Building.Type == BuildingType.Stadium);
                // A stadium with a level of 0 or more that is not being built counts as finished.
                // The set is re-read so the chain below sees FinishStadium even if the property
                // returns a fresh set.
                if (stadium != null && stadium.Building.Level >= 0 && !stadium.Building.IsBeingBuilt)
                {
                    Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.FinishStadium);
                    tutorialsCompleted = Cache.Instance.TutorialsCompleted;
                }

                // Order matters: each else-if assumes all earlier steps are done. Example:
                // Presentation, CollectGold and RebuildStadium are done and the stadium is still
                // being built. FinishStadium was not completed above, so the chain reaches
                // RebuildStadiumPay.
                if (!tutorialsCompleted.Contains(TutorialStep.Presentation))
                {
                    LaunchPresentationStep();
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.CollectGold))
                {
                    LaunchCollectGoldStep();
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.RebuildStadium))
                {
                    StartCoroutine(LaunchStadiumRebuildStep());
                }
                else if (
                    buildings.Find(x => x.Building != null && x.Building.Type == BuildingType.Stadium && x.Building.Level >= 0)
                    != null && !tutorialsCompleted.Contains(TutorialStep.FinishStadium))
                {
                    StartCoroutine(RebuildStadiumPay());
                }
                else if(!tutorialsCompleted.Contains(TutorialStep.OpenStadium) 
					|| (tutorialsCompleted.Contains(TutorialStep.OpenStadium) 
					    && !tutorialsCompleted.Contains(TutorialStep.FirstAttack)))
                {
                    LaunchOpenStadium();
                }
                else if (tutorialsCompleted.Contains(TutorialStep.FirstAttack) 
                    && !tutorialsCompleted.Contains(TutorialStep.BuildManaExtractor))
                {
                    // Only after the ranking dialog's clear event set the flag. Otherwise
                    // OnLeagueUpgradeDialogClosed launches this step, and here nothing happens.
                    if (mLaunchStep17)
                    {
                        LaunchConstructManaExtractorStep();
                    }
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.FinishManaExtractor))
                {
                    StartCoroutine(LaunchFinishManaExtractorStep());
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.HealPlayers))
                {
                    StartCoroutine(LaunchHealFightersStep());
                }
            }
            else if (menu.GetMenuType() == MenuType.Stadium)
            {
				// The first time the Stadium menu opens counts as OpenStadium. The local set is
				// not re-read, because this branch never tests OpenStadium again.
				if(!tutorialsCompleted.Contains(TutorialStep.OpenStadium))
				{
					Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.OpenStadium);
				}

                // In-stadium chain: deploy the backup fighter, switch formation, go to battle,
                // then pick the wounded fighter once HealPlayers is the remaining step.
                if (!tutorialsCompleted.Contains(TutorialStep.DeployPlayerInField))
                {
                    LaunchSwapFighters(menu);
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.ChangeAlineation))
                {
                    LaunchSwitchFormationStep(menu);
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.FirstAttack))
                {
                    LaunchGoToBattleStep(menu);
                }
                else if (!tutorialsCompleted.Contains(TutorialStep.HealPlayers))
                {
                    LaunchSelectWoundedFighter(menu);
                }
            }
            else if (menu.GetMenuType() == MenuType.Construction)
            {
                // The construction menu is only guided while BuildManaExtractor is missing, and
                // the training menu while HealPlayers is missing.
                if (!tutorialsCompleted.Contains(TutorialStep.BuildManaExtractor))
                {
                    LaunchSelectManaExtractor(menu);
                }                
            }
            else if (menu.GetMenuType() == MenuType.Training)
            {
                if (!tutorialsCompleted.Contains(TutorialStep.HealPlayers))
                {
				    LaunchHealFighterInTrainingMenu(menu);
                }
            }
        }
	}

	/// <summary>
	/// Reacts to tapping a building lot. Which hint appears depends on the selected building's type
	/// and on the first missing step.
	/// </summary>
	private void OnSubMenuOpened()
	{
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            BuildingController selectedBuildingController = SubMenuController.Instance.selectedBuildingController;
            // Until the stadium is rebuilt, a gold mine's submenu is closed as soon as it opens.
            // This keeps the player on the gold-collection and rebuild path.
            if (selectedBuildingController.Building != null
             && selectedBuildingController.Building.Type == BuildingType.GoldMine && !tutorialsCompleted.Contains(TutorialStep.RebuildStadium))
            {
                SubMenuController.Instance.HideSubMenu();
            }

            // The stadium branches are tested in step order, so the last one at the end of the
            // chain is reached only after OpenStadium is done. It sends the player back into the
            // stadium for healing.
            if (selectedBuildingController.Building != null
                && selectedBuildingController.Building.Type == BuildingType.Stadium && !tutorialsCompleted.Contains(TutorialStep.RebuildStadium))
            {
                LaunchStadiumFinishRebuildStep();
            }
            else if (selectedBuildingController.Building != null
                && selectedBuildingController.Building.Type == BuildingType.Stadium && !tutorialsCompleted.Contains(TutorialStep.FinishStadium))
            {
                LaunchRebuildStadiumFinish();
            }
            else if (selectedBuildingController.Building != null
                && selectedBuildingController.Building.Type == BuildingType.Stadium && !tutorialsCompleted.Contains(TutorialStep.OpenStadium))
            {
                LaunchPointToStadiumButton();
            }
            else if (selectedBuildingController.Building != null
                && selectedBuildingController.Building.Type == BuildingType.ManaExtractor && !tutorialsCompleted.Contains(TutorialStep.FinishManaExtractor))
            {
                LaunchTouchFinishButtonForManaExtractor();
            }
            else if (selectedBuildingController.Building != null
                && selectedBuildingController.Building.Type == BuildingType.ManaExtractor && tutorialsCompleted.Contains(TutorialStep.FinishManaExtractor))
            {
                SubMenuController.Instance.HideSubMenu();
            }
            else if (selectedBuildingController.Building != null
                && selectedBuildingController.Building.Type == BuildingType.Stadium && !tutorialsCompleted.Contains(TutorialStep.HealPlayers))
            {
                LaunchPointToStadiumButton();
            }
        }
	}

	/// <summary>
	/// While RebuildStadium is missing, the dialog's close button is hidden, so paying is the only
	/// way out. The hand then moves to the pay button.
	/// </summary>
	private void OnUpgradeDialogShown()
	{
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            if (!tutorialsCompleted.Contains(TutorialStep.RebuildStadium))
            {
                DefaultDialogManager.Instance.closeButton.SetActive(false);
                LaunchStadiumRebuildFinishStep();
            }
        }
	}

	/// <summary>
	/// Both checks use the same snapshot. A stadium that finishes before OpenStadium records
	/// FinishStadium and jumps to the open prompt, which covers finishing by waiting instead of
	/// tapping finish.
	/// </summary>
	private void OnBuildingFinishedConstructing(ConstructionProcess process)
	{
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            if (process.Building.Type == BuildingType.Stadium && !tutorialsCompleted.Contains(TutorialStep.OpenStadium))
            {
                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.FinishStadium);
                LaunchOpenStadium();
            }

            // FinishManaExtractorTouched is called here too, so the hand, the submenu and the
            // finish-button listener are cleared whether the extractor was finished by the button
            // or by time.
            if (process.Building.Type == BuildingType.ManaExtractor && !tutorialsCompleted.Contains(TutorialStep.FinishManaExtractor))
            {
                FinishManaExtractorTouched();
                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.FinishManaExtractor);
                LaunchCollectManaStep();
            }
        }        
    }

    /// <summary>
    /// After the first attack, closing the ranking dialog starts the mana extractor step directly.
    /// </summary>
    private void OnLeagueUpgradeDialogClosed()
	{
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            if (tutorialsCompleted.Contains(TutorialStep.FirstAttack) && !tutorialsCompleted.Contains(TutorialStep.BuildManaExtractor))
            {
                LaunchConstructManaExtractorStep();
            }
        }
	}

    /// <summary>
    /// Instead of launching, this only sets mLaunchStep17, so the next Tutorial menu shown launches
    /// the mana extractor step from OnMenuShown.
    /// </summary>
    private void OnRankingChangeDialogClear()
    {
        if (TutorialEnabled)
        {
            HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
            if (tutorialsCompleted.Contains(TutorialStep.FirstAttack) && !tutorialsCompleted.Contains(TutorialStep.BuildManaExtractor))
            {
                mLaunchStep17 = true;
            }
        }
    }

	#region Steps
	/// <summary>
	/// Runs only when the current menu's exact type is TutorialMenu, because a subclass would fail
	/// the GetType test. The delegate given to ShowTutorial records Presentation and chains
	/// straight into the gold step.
	/// </summary>
	private void LaunchPresentationStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		HudMenu menu = HudController.Instance.CurrentMenu;
		if (menu.GetType() == typeof(TutorialMenu))
		{
			TutorialMenu tutorialMenu = menu as TutorialMenu;
			tutorialMenu.workersBar.gameObject.SetActive(false);
			StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
				delegate 
				{
                    Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.Presentation);
                    LaunchCollectGoldStep();
				},
				Configuration.Instance.Localization.GetText(PRESENTATION_STEP)));
		}
	}

	/// <summary>
	/// Only gold mine lots stay tappable, and the gold bar is required. The step is not completed
	/// here: OnResourceCollected records CollectGold on the first gold pickup.
	/// </summary>
	private void LaunchCollectGoldStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		List<BuildingController> buildings = mVillage.BuildingLots;
		ActivateBuildings(buildings, BuildingType.GoldMine);
		HudMenu menu = HudController.Instance.CurrentMenu;
		if (menu.GetType() == typeof(TutorialMenu))
		{
			TutorialMenu tutorialMenu = menu as TutorialMenu;
			tutorialMenu.AddRequiredBars(ResourceBar.Gold);
            tutorialMenu.workersBar.gameObject.SetActive(false);
            // The hand is placed only if a gold mine lot exists. Without one, the prompt shows
            // with no pointer.
            StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false,
				delegate 
				{
					BuildingController goldMineController = mVillage.BuildingLots.Find(x => x.Building != null && x.Building.Type == BuildingType.GoldMine);
					if (goldMineController != null)
					{
                        TutorialPanel.Instance.ShowHand(goldMineController.transform.position);
					}
				},
				Configuration.Instance.Localization.GetText(COLLECT_GOLD_STEP)));
		}
	}

	/// <summary>
	/// Coroutine. It closes any open submenu, then waits 2 seconds of scaled time before re-reading
	/// the current menu, so the menu check reflects the state after the wait.
	/// </summary>
	private IEnumerator LaunchStadiumRebuildStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		SubMenuController.Instance.HideSubMenu();
		yield return new WaitForSeconds(2.0f);
		HudMenu menu = HudController.Instance.CurrentMenu;
		if (menu.GetType() == typeof(TutorialMenu))
		{
			TutorialMenu tutorialMenu = menu as TutorialMenu;
			tutorialMenu.workersBar.gameObject.SetActive(true);
			StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
				delegate 
				{
					// Lots are restricted to the stadium only once the prompt's callback runs.
					// Tapping the stadium then leads to OnSubMenuOpened and the upgrade-button
					// hint.
					BuildingController stadiumController = mVillage.BuildingLots.Find(x => x.Building != null && x.Building.Type == BuildingType.Stadium);
					if (stadiumController != null)
					{
						ActivateBuildings(mVillage.BuildingLots, BuildingType.Stadium);
                        TutorialPanel.Instance.ShowHand(stadiumController.transform.position);
					}
				}, 
				Configuration.Instance.Localization.GetText(STADIUM_REBUILD_STEP)));
		}
	}

	/// <summary>
	/// The hand tracks the submenu's upgrade button; pressing it opens the upgrade dialog handled
	/// in OnUpgradeDialogShown.
	/// </summary>
	private void LaunchStadiumFinishRebuildStep()
	{
		TutorialPanel.Instance.MakeHandFollow(SubMenuController.Instance.upgradeButton.transform);
	}

	private void LaunchStadiumRebuildFinishStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		TutorialPanel.Instance.HideHand();
		Button upgradeButton = DefaultDialogManager.Instance.payUpgradeButton;
		TutorialPanel.Instance.MakeHandFollow(upgradeButton.transform);
		// The delegate is declared null first so it can refer to itself and unsubscribe on its
		// first click, which makes it a one-shot listener. It then records RebuildStadium and
		// starts the finish prompt.
		UnityAction onClickUpgrade = null;
		onClickUpgrade = delegate {
            upgradeButton.onClick.RemoveListener(onClickUpgrade);
            TutorialPanel.Instance.HideHand();
			Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.RebuildStadium);
            StartCoroutine(RebuildStadiumPay());
        };
		upgradeButton.onClick.AddListener(onClickUpgrade);
	}

	/// <summary>
	/// After a 3 second wait, FinishStadium is checked again, since construction may have ended
	/// meanwhile through OnBuildingFinishedConstructing or OnMenuShown. In that case no prompt is
	/// shown.
	/// </summary>
	private IEnumerator RebuildStadiumPay()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		yield return new WaitForSeconds(3.0f);
		HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
		if (!tutorialsCompleted.Contains(TutorialStep.FinishStadium))
		{
			HudMenu menu = HudController.Instance.CurrentMenu;
			if (menu.GetType() == typeof(TutorialMenu))
			{
				TutorialMenu tutorialMenu = menu as TutorialMenu;
				StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
					delegate 
					{
						BuildingController stadiumController = mVillage.BuildingLots.Find(x => x.Building != null && x.Building.Type == BuildingType.Stadium);
						if (stadiumController != null)
						{
							// Closes the submenu, limits lots to the stadium and points at it. The
							// shields bar is added with its buy button disabled.
							SubMenuController.Instance.HideSubMenu();
							ActivateBuildings(mVillage.BuildingLots, BuildingType.Stadium);
                            TutorialPanel.Instance.ShowHand(stadiumController.transform.position);
							tutorialMenu.AddRequiredBars(ResourceBar.Shields);
							HudController.Instance.resourceBarsPanel.addShieldsButton.interactable = false;
						}
					}, 
					Configuration.Instance.Localization.GetText(FINISH_STADIUM_STEP)));
			}
		}
	}

	/// <summary>
	/// The hand tracks the submenu's finish button; finishing is detected later by
	/// OnBuildingFinishedConstructing or by OnMenuShown.
	/// </summary>
	private void LaunchRebuildStadiumFinish()
	{
		TutorialPanel.Instance.MakeHandFollow(SubMenuController.Instance.finishButton.transform);
	}

	/// <summary>
	/// Called both from the finished-construction event and from the Tutorial menu chain. Each call
	/// clears the submenu and the hand before pointing at the stadium again.
	/// </summary>
	private void LaunchOpenStadium()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		ShowShieldsBar();
		SubMenuController.Instance.HideSubMenu();
        TutorialPanel.Instance.HideHand();
        BuildingController stadium = mVillage.BuildingLots.Find(x => x.Building != null && x.Building.Type == BuildingType.Stadium);
        if (stadium != null)
		{
			ActivateBuildings(mVillage.BuildingLots, BuildingType.Stadium);
			StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
				delegate 
				{
					TutorialPanel.Instance.ShowHand(stadium.transform.position);
				}, 
				Configuration.Instance.Localization.GetText(OPEN_STADIUM_STRING)));
		}
	}

	/// <summary>
	/// Info and upgrade are disabled so only the stadium-entry button is usable.
	/// LaunchFinishTutorialStep re-enables them.
	/// </summary>
	private void LaunchPointToStadiumButton()
	{
        SubMenuController.Instance.infoButton.interactable = false;
        SubMenuController.Instance.upgradeButton.interactable = false;
        TutorialPanel.Instance.MakeHandFollow(SubMenuController.Instance.buildingButton.transform);
	}

	/// <summary>
	/// Hides combat, formation and back controls, and makes every fighter non-interactable. Only
	/// the fighter matching BACKUP_FIGHTER_TO_SWAP is made draggable.
	/// </summary>
	private void LaunchSwapFighters(HudMenu menu)
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		StadiumMenu stadiumMenu = menu as StadiumMenu;
		stadiumMenu.HideCombatsButton();
		stadiumMenu.HideFormationToggles();
        HudController.Instance.SetBackButtonActive(false);
		
		List<StadiumFighter> fighters = stadiumMenu.FighterList;
		StadiumFighter fighterToSwap = null;
		for (int i = 0; i < fighters.Count; i++)
		{
			StadiumFighter fighter = fighters[i];
			fighter.Interactable = false;
			if(fighter.mFighter.ID == BACKUP_FIGHTER_TO_SWAP)
			{
				fighter.Draggable = true;
				fighterToSwap = fighter;
			}
		}

		Localisation localisation = Configuration.Instance.Localization;
		string swapFighters0Label = localisation.GetText(SWAP_FIGHTERS_0);
		string swapFighters1Label = localisation.GetText(SWAP_FIGHTERS_1);
        TutorialPanel.Instance.HideHand();
        StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
			delegate 
			{
				if(fighterToSwap != null)
				{
					DraggableSoldier draggableSoldier = fighterToSwap.mDraggableSoldier;
					// All field and backup slots are banned, then only field slot 6 is unbanned,
					// so that slot is the only valid drop. The hand animates the drag from the
					// fighter's current slot to it.
					draggableSoldier.BanSlots(stadiumMenu.FieldSlots);
					draggableSoldier.BanSlots(stadiumMenu.BackupSlots);
                    DraggableSoldierSlot destinySlot = Array.Find(stadiumMenu.FieldSlots, x => x.position == 6);
					DraggableSoldierSlot originalSlot = draggableSoldier.CurrentSlot;
					TutorialPanel.Instance.DragHand(originalSlot.transform.position, destinySlot.transform.position);
					draggableSoldier.UnBanSlots(destinySlot);
					UnityAction<DraggableSoldier> onEndDrag = null;
					onEndDrag = delegate(DraggableSoldier fighter)
					{
						// A drop back onto the original slot leaves the listener attached and the
						// step open. Any other slot, which can only be slot 6, completes
						// DeployPlayerInField and moves on with the same menu.
						if(fighter.CurrentSlot != originalSlot)
						{
							fighter.OnEndDrag.RemoveListener(onEndDrag);
							TutorialPanel.Instance.HideHand();
							fighterToSwap.Interactable = false;
							Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.DeployPlayerInField);
							LaunchSwitchFormationStep(stadiumMenu);
						}
					};
					draggableSoldier.OnEndDrag.AddListener(onEndDrag);

				}
				else
				{
					Debug.LogError("Fighter to swap not found!");
				}
			},
			swapFighters0Label, swapFighters1Label));
	}

	/// <summary>
	/// Shows the formation toggles but disables every fighter. The delegate then leaves only the
	/// FORMATION_TO_SELECT toggle interactable; toggles without a Toggle component are skipped.
	/// </summary>
	private void LaunchSwitchFormationStep(HudMenu menu)
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		StadiumMenu stadiumMenu = menu as StadiumMenu;
		stadiumMenu.HideCombatsButton();
		stadiumMenu.ShowFormationToggles();
		HudController.Instance.SetBackButtonActive(false);
		DisableAllFighters(stadiumMenu);
		Localisation localisation = Configuration.Instance.Localization;
		string switchFormationLabel = localisation.GetText(SWITCH_FORMATION);
		StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
			delegate 
			{
				List<FormationToggle> formationToggles = stadiumMenu.FormationController.FormationToggles;
				for (int i = 0; i < formationToggles.Count; i++) 
				{
					FormationToggle formationToggle = formationToggles[i];
					Toggle toggle = formationToggle.GetComponent<Toggle>();
					if(toggle != null)
					{
						if(formationToggle.Formation != FORMATION_TO_SELECT)
						{
							toggle.interactable = false;
						}
						else
						{
							toggle.interactable = true;
							TutorialPanel.Instance.ShowHand(formationToggle.transform.position);
							ToggleEvent onToggleActivated = null;
							// One-shot handler: it unsubscribes itself and locks the toggle. It
							// records ChangeAlineation, then goes to the battle step after a 1
							// second delay.
							onToggleActivated = (formationToggle1) => 
							{
								formationToggle.OnToggleActivated -= onToggleActivated;
								TutorialPanel.Instance.HideHand();
								toggle.interactable = false;
								Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.ChangeAlineation);
								StartCoroutine(WaitToMoveToGoToBattleStep(menu));
							};
							formationToggle.OnToggleActivated += onToggleActivated;
						}
					}
				}
			}, 
			switchFormationLabel));
	}

	/// <summary>
	/// Waits 1 second of scaled time before the battle prompt.
	/// </summary>
	private IEnumerator WaitToMoveToGoToBattleStep(HudMenu menu)
	{
		yield return new WaitForSeconds(1.0f);
		LaunchGoToBattleStep(menu);
	}

	/// <summary>
	/// Everything but the combats button is disabled. The prompt gets a null callback, so the hand
	/// is placed at once rather than after the text.
	/// </summary>
	private void LaunchGoToBattleStep(HudMenu menu)
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		StadiumMenu stadiumMenu = menu as StadiumMenu;
		stadiumMenu.ShowCombatsButton();
		HudController.Instance.SetBackButtonActive(false);
		DisableAllFighters(stadiumMenu);
		DisableAllStadiumToggles(stadiumMenu);
		Localisation localisation = Configuration.Instance.Localization;
		string goToBattleLabel = localisation.GetText(GO_TO_BATTLE);
		StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, null, goToBattleLabel));
        TutorialPanel.Instance.ShowHand(stadiumMenu.CombatsButton.transform.position);
		// FirstAttack is not recorded here. The click only pushes
		// DataPusher.ACTIVATE_COMBATS_TUTORIAL, and each call of this method adds another such
		// listener.
		stadiumMenu.CombatsButton.onClick.AddListener(delegate {
            Singleton<DataPusher>.Instance.Push(DataPusher.ACTIVATE_COMBATS_TUTORIAL, true);
        });
    }

	/// <summary>
	/// Only empty lots are tappable. The callback points at the first lot whose lotRectangle
	/// contains the point (2, 4, 0).
	/// </summary>
	private void LaunchConstructManaExtractorStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		ShowShieldsBar();
		ActivateEmptyBuildingLots(mVillage.BuildingLots);
		
		Localisation localization = Configuration.Instance.Localization;
		string tutorialString0 = localization.GetText(CONSTRUCT_MANA_EXTRACTOR_0);
		string tutorialString1 = localization.GetText(CONSTRUCT_MANA_EXTRACTOR_1);
		StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
			delegate 
			{
                List<BuildingController> buildingsLot = mVillage.BuildingLots;
				BuildingController buildingLot = buildingsLot.Find(x => 
				        x.lotRectangle.Contains(new Vector3 (2.0f, 4.0f)));
                TutorialPanel.Instance.ShowHand(buildingLot.transform.position);
				// The particles are given a fixed name so that LaunchSelectManaExtractor can find
				// and destroy them with GameObject.Find.
				Instantiate(
					HudController.Instance.indicatorParticles,
					buildingLot.transform.position, Quaternion.identity).name = "TutorialTerrainIndicatorParticles";
			}, 
			tutorialString0, tutorialString1));
	}

	/// <summary>
	/// The slot restriction waits for OnBuildingListFilled, because the menu's slots may not exist
	/// yet when the menu is shown.
	/// </summary>
	private void LaunchSelectManaExtractor(HudMenu menu)
	{
		ConstructionMenu constructionMenu = menu as ConstructionMenu;
        HudController.Instance.SetBackButtonActive(false);
        constructionMenu.OnBuildingListFilled.AddListener(EnableManaSlotInConstructionMenu);
		Destroy(GameObject.Find("TutorialTerrainIndicatorParticles"));
	}

	/// <summary>
	/// One-shot: it unsubscribes first, then disables every button in slots other than the mana
	/// extractor slot. GetComponentsInChildren skips inactive buttons.
	/// </summary>
	private void EnableManaSlotInConstructionMenu(ConstructionMenu menu)
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
        menu.OnBuildingListFilled.RemoveListener(EnableManaSlotInConstructionMenu);
		foreach(Transform buildingSlotTransform in menu.BuildingSlotContainer)
		{
			NewBuildingSlotGUI buildingSlot = buildingSlotTransform.GetComponent<NewBuildingSlotGUI>();
			if(buildingSlot != null)
			{
				if(buildingSlot.BuildingType != BuildingType.ManaExtractor)
				{
					EnableAllButtonsInside(buildingSlot.gameObject, false);
				}
				else
				{
					TutorialPanel.Instance.MakeHandFollow(buildingSlot.transform);
					// The existing handlers are cloned, the event is cleared, and the tutorial
					// handler is added before the originals. Multicast delegates run in
					// subscription order, so buttons are re-enabled and BuildManaExtractor is
					// recorded before the original selection logic runs.
					NewBuildingDelegate clickDelegate = buildingSlot.OnBuildingSelected.Clone() as NewBuildingDelegate;
					buildingSlot.OnBuildingSelected = null;
					buildingSlot.OnBuildingSelected += (buildingType) =>
					{
						TutorialPanel.Instance.HideHand();
						foreach(Transform itSlotTransform in menu.BuildingSlotContainer)
						{
							NewBuildingSlotGUI itBuildingSlot = itSlotTransform.GetComponent<NewBuildingSlotGUI>();
							if(itBuildingSlot != null)
							{
								EnableAllButtonsInside(itBuildingSlot.gameObject, true);
							}
						}
                        Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.BuildManaExtractor);
                    };
					buildingSlot.OnBuildingSelected += clickDelegate;
				}
			}
		}
	}

	/// <summary>
	/// Lots are limited to the extractor before the 3 second wait. If the extractor is still
	/// unfinished afterwards, its lot is selected through Village so the player lands on it.
	/// </summary>
	private IEnumerator LaunchFinishManaExtractorStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		ShowShieldsBar();
		ActivateBuildings(mVillage.BuildingLots, BuildingType.ManaExtractor);
		yield return new WaitForSeconds(3.0f);
		HashSet<TutorialStep> tutorialsCompleted = Cache.Instance.TutorialsCompleted;
		if (!tutorialsCompleted.Contains(TutorialStep.FinishManaExtractor))
		{
			List<BuildingController> buildings = mVillage.BuildingLots;
			BuildingController manaExtractor = buildings.Find(x => x.Building != null && x.Building.Type == BuildingType.ManaExtractor);
			if(manaExtractor != null)
			{
                mVillage.SelectBuildingLot(manaExtractor.Building);
			}
		}
	}

	/// <summary>
	/// The finish button gets FinishManaExtractorTouched as a listener once the prompt's callback
	/// runs; the step itself is recorded when construction ends.
	/// </summary>
	private void LaunchTouchFinishButtonForManaExtractor()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		ActivateBuildings(mVillage.BuildingLots, BuildingType.ManaExtractor);
		StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
			delegate 
			{	
				Vector3 finishButtonPosition = SubMenuController.Instance.finishButton.transform.position;
                TutorialPanel.Instance.ShowHand(finishButtonPosition);
				SubMenuController.Instance.finishButton.onClick.AddListener(FinishManaExtractorTouched);
			}, 
			Configuration.Instance.Localization.GetText(FINISH_MANA_EXTRACTOR_STEP)));
	}

	/// <summary>
	/// RemoveListener on a UnityEvent does nothing if the listener is absent, so this is safe to
	/// reach from both the button and the finished-construction event.
	/// </summary>
	private void FinishManaExtractorTouched()
	{
        SubMenuController.Instance.finishButton.onClick.RemoveListener(FinishManaExtractorTouched);
        SubMenuController.Instance.HideSubMenu();
		TutorialPanel.Instance.HideHand();
	}

	/// <summary>
	/// Requires the mana bar and points at the extractor. OnResourceCollected records CollectMana
	/// on the first mana pickup.
	/// </summary>
	private void LaunchCollectManaStep()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		ShowShieldsBar();
		ActivateBuildings(mVillage.BuildingLots, BuildingType.ManaExtractor);
		HudMenu menu = HudController.Instance.CurrentMenu;
		if (menu.GetType() == typeof(TutorialMenu))
		{
			TutorialMenu tutorialMenu = menu as TutorialMenu;
			tutorialMenu.AddRequiredBars(ResourceBar.Mana);
            StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false, 
				delegate 
				{
					BuildingController generatorController = mVillage.BuildingLots.Find(x => x.Building != null && x.Building.Type == BuildingType.ManaExtractor);
					if (generatorController != null)
					{
                        TutorialPanel.Instance.ShowHand(generatorController.transform.position);
					}
				},
				Configuration.Instance.Localization.GetText(COLLECT_MANA_STEP)));
		}
	}

	/// <summary>
	/// Closes the submenu and waits 2 seconds before limiting lots to the stadium. Tapping it
	/// reaches the last stadium branch of OnSubMenuOpened, and entering the stadium reaches
	/// LaunchSelectWoundedFighter.
	/// </summary>
	private IEnumerator LaunchHealFightersStep()
	{
        ChangeConfigurationAndLeaguesButtonsVisibility(false);
        ShowShieldsBar();
        SubMenuController.Instance.HideSubMenu();
		yield return new WaitForSeconds(2.0f);
		ActivateBuildings(mVillage.BuildingLots, BuildingType.Stadium);
		StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false,
			delegate
			{
				BuildingController stadiumController = mVillage.BuildingLots.Find(x => x.Building != null && x.Building.Type == BuildingType.Stadium);
				if (stadiumController != null)
				{
					TutorialPanel.Instance.ShowHand(stadiumController.transform.position);
				}
			},
            Configuration.Instance.Localization.GetText(HEAL_FIGHTERS_STRING)));
	}

	private void LaunchSelectWoundedFighter(HudMenu menu)
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		StadiumMenu stadiumMenu = menu as StadiumMenu;
		stadiumMenu.HideCombatsButton();
		stadiumMenu.HideFormationToggles();
        HudController.Instance.SetBackButtonActive(false);
		DisableAllFighters(stadiumMenu);

		List<StadiumFighter> fighters = stadiumMenu.FighterList;
		// Picks the first lined-up fighter with Health exactly 0. It is made tappable but not
		// draggable, so tapping opens it instead of moving it.
		StadiumFighter fighter = fighters.Find(x => x.mFighter.Health == 0 && x.mFighter.IsLinedUp == true);
		fighter.Interactable = true;
        fighter.Draggable = false;
        TutorialPanel.Instance.MakeHandFollow(fighter.transform);
	}

	/// <summary>
	/// The same fighter is looked up again in the Stadium menu's list and centered in the training
	/// menu. Scrolling and all train buttons are disabled, leaving the heal button as the only
	/// target.
	/// </summary>
	private void LaunchHealFighterInTrainingMenu(HudMenu menu)
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
		TrainingMenu trainingMenu = menu as TrainingMenu;
		HudController.Instance.SetBackButtonActive(false);

        StadiumMenu stadiumMenu = HudController.Instance.GetMenu(MenuType.Stadium) as StadiumMenu;
        List<StadiumFighter> fighters = stadiumMenu.FighterList;
		StadiumFighter stadiumFighter = fighters.Find(x => x.mFighter.Health == 0 && x.mFighter.IsLinedUp == true);
        trainingMenu.CenterOnFighter(stadiumFighter.mFighter);
		TrainingFighterController centeredFighter = trainingMenu.CenteredFighter;

		// Disable scrolling
		trainingMenu.ScrollSnapper.enabled = false;

		// Disable train items buttons
		for (int i = 0; i < centeredFighter.AttributeBars.Length; i++) 
		{
			centeredFighter.AttributeBars[i].TrainButton.interactable = false;
		}

		Button healButton = centeredFighter.HealthController.HealButton;
		TutorialPanel.Instance.ShowHand(healButton.transform.position);
		healButton.onClick.AddListener(OnHealButtonTouched);
	}

	/// <summary>
	/// Undoes the training-menu restrictions on the fighter now centered, unhooks itself from the
	/// heal button and records HealPlayers before the final prompt.
	/// </summary>
	private void OnHealButtonTouched()
	{
		ChangeConfigurationAndLeaguesButtonsVisibility(false);
        TrainingMenu trainingMenu = HudController.Instance.CurrentMenu as TrainingMenu;
		trainingMenu.ScrollSnapper.enabled = true;
		HudController.Instance.SetBackButtonActive(true);

        StadiumMenu stadiumMenu = HudController.Instance.GetMenu(MenuType.Stadium) as StadiumMenu;
        List<StadiumFighter> fighters = stadiumMenu.FighterList;
        StadiumFighter stadiumFighter = fighters.Find(x => x.mFighter.Health == 0 && x.mFighter.IsLinedUp == true);
        TrainingFighterController centeredFighter = trainingMenu.CenteredFighter;
        for (int i = 0; i < centeredFighter.AttributeBars.Length; i++)
        {
            centeredFighter.AttributeBars[i].TrainButton.interactable = true;
        }

        Button healButton = centeredFighter.HealthController.HealButton;
        healButton.onClick.RemoveListener(OnHealButtonTouched);
        TutorialPanel.Instance.HideHand();
        Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.HealPlayers);
        LaunchFinishTutorialStep();
	}

    /// <summary>
    /// In the callback, all fighters become interactable and the combats button and toggles return.
    /// FinishTutorial is recorded, the hidden HUD buttons and submenu buttons are restored,
    /// TutorialEnabled is cleared and OnTutorialFinished is raised.
    /// </summary>
    private void LaunchFinishTutorialStep()
    {
        ChangeConfigurationAndLeaguesButtonsVisibility(false);
        StartCoroutine(TutorialPanel.Instance.ShowTutorial(true, false,
            delegate
            {
                StadiumMenu stadiumMenu = HudController.Instance.GetMenu(MenuType.Stadium) as StadiumMenu;

                DisableAllFighters(stadiumMenu, true);
                stadiumMenu.ShowCombatsButton();
                stadiumMenu.ShowFormationToggles();

                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.FinishTutorial);
                ChangeConfigurationAndLeaguesButtonsVisibility(true);
				HudController.Instance.resourceBarsPanel.addShieldsButton.interactable = true;
                SubMenuController.Instance.infoButton.interactable = true;
                SubMenuController.Instance.upgradeButton.interactable = true;
                TutorialEnabled = false;
                // The event field is public, so it can be replaced with null from outside; the
                // check covers that.
                if (OnTutorialFinished != null)
                {
                    OnTutorialFinished.Invoke();
                }
            },
            Configuration.Instance.Localization.GetText(FINISH_TUTORIAL_STRING)));
    }

	/// <summary>
	/// Sets every fighter's Interactable to the given value, so passing true enables them all.
	/// </summary>
	private static void DisableAllFighters(StadiumMenu stadiumMenu, bool interactable = false)
	{
        List<StadiumFighter> fighters = stadiumMenu.FighterList;
		for (int i = 0; i < fighters.Count; i++)
		{
			fighters[i].Interactable = interactable;
		}
	}

	/// <summary>
	/// Turns off every formation toggle that has a Toggle component.
	/// </summary>
	private static void DisableAllStadiumToggles(StadiumMenu stadiumMenu)
	{
		List<FormationToggle> formationToggles = stadiumMenu.FormationController.FormationToggles;
		for (int i = 0; i < formationToggles.Count; i++) 
		{
			FormationToggle formationToggle = formationToggles[i];
			Toggle toggle = formationToggle.GetComponent<Toggle>();
			if(toggle != null)
			{
				toggle.interactable = false;
			}
		}
	}

	/// <summary>
	/// Sets interactable on all active Button components under the object, including its own.
	/// </summary>
	private static void EnableAllButtonsInside(GameObject objectToEnable, bool enabled)
	{
		Button[] buttonsInside = objectToEnable.GetComponentsInChildren<Button>();
		for (int j = 0; j < buttonsInside.Length; j++) 
		{
			buttonsInside[j].interactable = enabled;
		}
	}

	/// <summary>
	/// Hides or shows the settings button, the leagues button and the train slots bar together.
	/// Steps pass false; only LaunchFinishTutorialStep passes true.
	/// </summary>
	private static void ChangeConfigurationAndLeaguesButtonsVisibility(bool visible)
        {
		GameObject configurationButton = HudController.Instance.userPanel.SettingsButton.gameObject;
		GameObject gpgsConfigurationButton = HudController.Instance.userPanel.LeaguesButton.gameObject;
		GameObject trainSlotsBar = HudController.Instance.resourceBarsPanel.trainSlotsBar.gameObject;
		configurationButton.SetActive(visible);
		gpgsConfigurationButton.SetActive(visible);
		trainSlotsBar.SetActive(visible);
	}

	/// <summary>
	/// Acts only when the current menu's exact type is TutorialMenu. It requires the shields bar
	/// but keeps its buy button disabled until the tutorial ends.
	/// </summary>
	private static void ShowShieldsBar()
	{
        HudMenu menu = HudController.Instance.CurrentMenu;
        if (menu.GetType() == typeof(TutorialMenu))
        {
            TutorialMenu tutorialMenu = menu as TutorialMenu;
            tutorialMenu.AddRequiredBars(ResourceBar.Shields);
            HudController.Instance.resourceBarsPanel.addShieldsButton.interactable = false;
        }
    }
	#endregion
}
