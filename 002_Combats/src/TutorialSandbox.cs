/*
 * Runs one-off tutorial hints after the main tutorial has finished. They are triggered by HUD menu
 * changes, lot selection, submenu openings, finished constructions and closed dialogs. Each
 * handler checks Cache's list of completed steps and the current UI state, then starts
 * TutorialPanel's ShowTutorial coroutine with localized text, and the callback passed to it
 * records the step with CompleteTutorial. Some hints lock the village and HUD buttons and save
 * their interactable flags in a parallel array for later restoration. Once all five sandbox steps
 * are recorded, the component disables itself, and its listeners are removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using FootballImperivm.UI;
using System.Collections;
using System.Collections.Generic;

public class TutorialSandbox : MonoBehaviour {

    /// <summary>
    /// Cleared together with enabled once every sandbox step is done. The menu, lot-selection,
    /// submenu and construction handlers test it before launching a hint.
    /// </summary>
    public bool TutorialEnabled = true;

    /// <summary>
    /// Localization keys passed to GetText for each hint's message.
    /// </summary>
    public static readonly string BUY_CONSTRUCTORS_STRING = "700.txt.tutorial.50";
    public static readonly string OPEN_HEROES_QUARRY_STRING = "700.txt.tutorial.51";
    public static readonly string TRAINING_CIRCUS_FINISHED_PART_1 = "700.txt.tutorial.52";
    public static readonly string TRAINING_CIRCUS_FINISHED_PART_2 = "700.txt.tutorial.53";
    public static readonly string FIGHTER_TRAINING_STRING = "700.txt.tutorial.54";
    public static readonly string STADIUM_UPGRADED_STRING = "700.txt.tutorial.55";

    private Village                 mVillage;
    private BattleDialogsManager    mBattleDialogsManager;
    private HudController           mHudController;
    private SubMenuController       mSubMenuController;
    private DefaultDialogManager    mDefaultDialogManager;
    /// <summary>
    /// These are the buttons locked by the training circus hint, with their saved flags stored
    /// index for index. They are kept as fields because LaunchInfoAboutTrainingFighters restores
    /// them later, when the training menu opens.
    /// </summary>
    private List<Button>            mAllVillageHudButtons;
    private bool[]                  mVillageButtonsInteractableState;
    /// <summary>
    /// Set when the circus hint starts and never cleared in this class, so that hint launches at
    /// most once per instance.
    /// </summary>
    private bool                    mTrainingCircusBuiltEventRunning;

    /// <summary>
    /// OnEnable and OnDisable dereference these fields, so they must be set before the first
    /// enable; Awake runs before the first OnEnable.
    /// </summary>
    void Awake() {
        mVillage = FindObjectOfType<Village>();
        mBattleDialogsManager = FindObjectOfType<BattleDialogsManager>();
        mHudController = Singleton<HudController>.Instance;
        mSubMenuController = Singleton<SubMenuController>.Instance;
        mDefaultDialogManager = Singleton<DefaultDialogManager>.Instance;
    }

    void OnEnable() {
        Singleton<HudController>.Instance.OnMenuShown += OnMenuShown;
        mVillage.OnBuildingLotSelected.AddListener(OnBuildingSelected);
        Singleton<SubMenuController>.Instance.OnSubmenuOpened.AddListener(OnSubmenuShown);
        Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnBuildingFinished);
        Singleton<Cache>.Instance.OnTutorialCompleted.AddListener(OnTutorialCompleted);

        //dialog events
        mBattleDialogsManager.OnBattleReportsDialogClosed.AddListener(OnDialogClosed);
        // All five close events go to OnDialogClosed, which checks that no dialog is still open
        // before launching village hints.
        mBattleDialogsManager.OnOfflineAttacksDialogClosed.AddListener(OnDialogClosed);
        mBattleDialogsManager.OnRankingDialogClosed.AddListener(OnDialogClosed);
        mBattleDialogsManager.OnErrorBattlesDialogClosed.AddListener(OnDialogClosed);
        Singleton<DefaultDialogManager>.Instance.OnDialogClosed.AddListener(OnDialogClosed);
    }

    void OnDisable() {
        if (Singleton<Cache>.Instance != null) {
            Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnBuildingFinished);
            Singleton<Cache>.Instance.OnTutorialCompleted.RemoveListener(OnTutorialCompleted);
        }
        // The scene's own objects as found on waking: on the scene's unloading a singleton may be
        // gone already, and asking for it would make a new one.
        mHudController.OnMenuShown -= OnMenuShown;
        mVillage.OnBuildingLotSelected.RemoveListener(OnBuildingSelected);
        mSubMenuController.OnSubmenuOpened.RemoveListener(OnSubmenuShown);

        mBattleDialogsManager.OnBattleReportsDialogClosed.RemoveListener(OnDialogClosed);
        mBattleDialogsManager.OnOfflineAttacksDialogClosed.RemoveListener(OnDialogClosed);
        mBattleDialogsManager.OnRankingDialogClosed.RemoveListener(OnDialogClosed);
        mBattleDialogsManager.OnErrorBattlesDialogClosed.RemoveListener(OnDialogClosed);
        mDefaultDialogManager.OnDialogClosed.RemoveListener(OnDialogClosed);
    }
    /// <summary>
    /// Runs the completion check without a real step, because OnTutorialCompleted ignores its
    /// argument.
    /// </summary>
    public void CheckTermination() {
        OnTutorialCompleted(TutorialStep.Unknown);
    }

    #region Events
    /// <summary>
    /// The argument is not read: each call checks the whole completed list, so the sandbox turns
    /// off whichever of the five steps finishes last.
    /// </summary>
    void OnTutorialCompleted(TutorialStep step) {
        var tutorials = Singleton<Cache>.Instance.TutorialsCompleted;

        if (tutorials.Contains(TutorialStep.SandboxBuyConstructors) &&
            tutorials.Contains(TutorialStep.SandboxFighterTraining) &&
            tutorials.Contains(TutorialStep.SandboxHeroesQuarryOpened) &&
            tutorials.Contains(TutorialStep.SandboxStadiumUpgraded) &&
            tutorials.Contains(TutorialStep.SandboxTrainingCircusBuilt) 
        ) {
            TutorialEnabled = false;
            enabled = false;
        }
    }
    /// <summary>
    /// Village hints wait until the battle log, ranking, offline-attack, error and modal dialogs
    /// are all closed and the HUD is on the village menu, so they do not open over another dialog.
    /// </summary>
    void OnDialogClosed() {
        if (!mBattleDialogsManager.IsBattlesLogBeingShown
            && !mBattleDialogsManager.IsRankingBeingShown
            && !mBattleDialogsManager.IsOfflineAttacksBeingShown
            && !mBattleDialogsManager.IsErrorBattlesBeingShown
            && !Singleton<DefaultDialogManager>.Instance.modalPanelObject.activeSelf
            && Singleton<HudController>.Instance.CurrentMenu.GetType() == typeof(VillageMenu)) {

            LaunchVillageEvents(Singleton<HudController>.Instance.CurrentMenu);
        }
    }
    /// <summary>
    /// Hints from menu changes start only after FinishTutorial is recorded, and the branch is
    /// chosen by the exact type of the menu shown.
    /// </summary>
    void OnMenuShown(HudMenu menu) {
        var tutorials = Singleton<Cache>.Instance.TutorialsCompleted;
        if (TutorialEnabled && tutorials.Contains(TutorialStep.FinishTutorial)) {
            if (menu.GetType() == typeof(ConstructionMenu)) {
                // This hint is for a construction menu opened with zero free constructors; it
                // sends the player back to the village and points at the workers bar's button.
                if (!tutorials.Contains(TutorialStep.SandboxBuyConstructors)
                        && Singleton<Cache>.Instance.FreeConstructors == 0
                    ) {
                    LaunchBuyConstructorsSandbox(menu);
                }
            }else if (menu.GetType() == typeof(VillageMenu) &&
                !mBattleDialogsManager.IsBattlesLogBeingShown
                && !mBattleDialogsManager.IsRankingBeingShown
                && !mBattleDialogsManager.IsOfflineAttacksBeingShown
                && !Singleton<DefaultDialogManager>.Instance.modalPanelObject.activeSelf) {

                LaunchVillageEvents(menu);

            }else if(menu.GetType() == typeof(TrainingMenu)) {
                if (!tutorials.Contains(TutorialStep.SandboxTrainingCircusBuilt)) { 
                    // Here a circus at level 0 or above qualifies even while it is being built;
                    // LaunchVillageEvents also requires it not to be under construction.
                    var trainCircusLot = mVillage.BuildingLots.Find(x =>
                        x.Building != null && x.Building.Type == BuildingType.TrainCircus && x.Building.Level >= 0);
                    if (trainCircusLot) {
                        // Opening the training menu ends the circus hint: the locked buttons are
                        // restored and the step is recorded.
                        LaunchInfoAboutTrainingFighters();
                    }
                }
            }else if (menu.GetType() == typeof(StadiumMenu)) {
                if (!tutorials.Contains(TutorialStep.SandboxFighterTraining)) { 
                    // Uses the same test as LaunchPointOutTrainingFighter (training and lined up),
                    // which then finds the card to point at.
                    if(Singleton<Cache>.Instance.Team.Fighters.Find(x=>x.IsTraining && x.IsLinedUp) != null) {
                        LaunchLinedUpFighterTrainingInfo(menu);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The circus is checked first, and the method returns after launching its hint, so the stadium
    /// hint is considered only when the circus hint did not start.
    /// </summary>
    void LaunchVillageEvents(HudMenu menu) {
        var tutorials = Singleton<Cache>.Instance.TutorialsCompleted;
        if (!tutorials.Contains(TutorialStep.SandboxTrainingCircusBuilt)) {
            var trainCircusLot = mVillage.BuildingLots.Find(x =>
                x.Building != null && x.Building.Type == BuildingType.TrainCircus && x.Building.Level >= 0 && !x.Building.IsBeingBuilt);
            if (trainCircusLot) {
                LaunchTrainingCircusBuiltEvent();
                return;
            }
        }
        if (!tutorials.Contains(TutorialStep.SandboxStadiumUpgraded)) {
            var stadiumLot = mVillage.BuildingLots.Find(x =>
                x.Building != null && x.Building.Type == BuildingType.Stadium && x.Building.Level >= 1);
            if (stadiumLot) {
                LaunchStadiumUpgradedEvent();
                return;
            }
        }
    }

    void OnBuildingSelected(BuildingController buildingLot) {
        var tutorials = Singleton<Cache>.Instance.TutorialsCompleted;
        // The null check on Building comes before Type is read, since empty lots can be selected
        // too.
        if (TutorialEnabled && tutorials.Contains(TutorialStep.FinishTutorial)
            && buildingLot.Building != null 
            && !tutorials.Contains(TutorialStep.SandboxHeroesQuarryOpened)
            && buildingLot.Building.Type == BuildingType.HeroesQuarry) {
            LaunchHeroesQuarryOpened( );
        }
    }

    /// <summary>
    /// A construction that finishes while a dialog is open or another menu is shown launches
    /// nothing here; the same village hints can still come later through OnDialogClosed or
    /// OnMenuShown.
    /// </summary>
    void OnBuildingFinished(ConstructionProcess process) {
        if (!mBattleDialogsManager.IsBattlesLogBeingShown
            && !mBattleDialogsManager.IsRankingBeingShown
            && !mBattleDialogsManager.IsOfflineAttacksBeingShown
            && !Singleton<DefaultDialogManager>.Instance.modalPanelObject.activeSelf
            && Singleton<HudController>.Instance.CurrentMenu.GetType() == typeof(VillageMenu)) {

            var tutorials = Singleton<Cache>.Instance.TutorialsCompleted;
            if (TutorialEnabled &&  tutorials.Contains(TutorialStep.FinishTutorial)) {
                // Any circus completion starts its hint while that step is open, whatever the
                // level; the stadium hint needs level 1 or above.
                if(process.Building.Type == BuildingType.TrainCircus && !tutorials.Contains(TutorialStep.SandboxTrainingCircusBuilt)) {
                    LaunchTrainingCircusBuiltEvent();
                }else if(process.Building.Type == BuildingType.Stadium && !tutorials.Contains(TutorialStep.SandboxStadiumUpgraded)
                    && (process.Building.Level >= 1) && Singleton<HudController>.Instance.CurrentMenu.GetType() == typeof(VillageMenu)) {
                    LaunchStadiumUpgradedEvent();
                }
            }
        }
    }

    void OnSubmenuShown() {
        var tutorials = Singleton<Cache>.Instance.TutorialsCompleted;
        if (TutorialEnabled && tutorials.Contains(TutorialStep.FinishTutorial)) {
            // This is the lot the submenu was opened for. When it is the circus and that step is
            // still open, the hand moves from the building to the submenu's button.
            var building = Singleton<SubMenuController>.Instance.selectedBuildingController;
            if (!tutorials.Contains(TutorialStep.SandboxTrainingCircusBuilt)
                && building .Building != null && building.Building.Type == BuildingType.TrainCircus
                && building.Building.Level >= 0 ) {
                LaunchTrainingCircusHandOverTrainButton();
            }
        }
    }

    #endregion

    #region Launch Events
    /// <summary>
    /// Leaves the construction menu with Back. If that lands on the village, it locks every
    /// village, user-panel and resource-bar button except the first button under the workers bar.
    /// </summary>
    void LaunchBuyConstructorsSandbox(HudMenu menu) {

        if (menu.GetType() == typeof(ConstructionMenu)) {
            Singleton<HudController>.Instance.Back();
            var currentMenu = Singleton<HudController>.Instance.CurrentMenu;
            if (currentMenu.GetType() == typeof(VillageMenu)) {
                var village = currentMenu as VillageMenu;

                var bar = village.workersBar;
                var constructionButton = bar.GetComponentInChildren<Button>();
                if (constructionButton != null) {                   
                    Button[] allVillageButtons = village.gameObject.GetComponentsInChildren<Button>();
                    Button[] hudButtons = Singleton<HudController>.Instance.userPanel.GetComponentsInChildren<Button>();
                    Button[] resourceButtons = Singleton<HudController>.Instance.resourceBarsPanel.GetComponentsInChildren<Button>();

                    List<UnityEngine.UI.Button> allButtons = new List<UnityEngine.UI.Button>(allVillageButtons);
                    allButtons.AddRange(hudButtons);
                    allButtons.AddRange(resourceButtons);

                    // The click closure below captures this local backup, so each call keeps its
                    // own copy.
                    bool[] interactableButtons = new bool[allButtons.Count]; //backup interactable state button

                    DisableButtons(allButtons, interactableButtons);

                    // Re-enabled after DisableButtons so that, among the locked buttons, it is the
                    // only one that responds while the hint shows.
                    constructionButton.interactable = true;

                    StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false,
                        delegate {
                            Singleton<TutorialPanel>.Instance.MakeHandFollow(constructionButton.transform);
                            // Declared as null first so the delegate can refer to itself and
                            // remove itself on the first click; the restore and CompleteTutorial
                            // then run only once.
                            UnityEngine.Events.UnityAction onClick = null;
                            onClick = delegate {
                                constructionButton.onClick.RemoveListener(onClick);
                                Singleton<TutorialPanel>.Instance.HideHand();

                                // Restoring by index works because allButtons and
                                // interactableButtons were filled in the same order.
                                for (int i = 0; i < allButtons.Count; i++) {
                                    var button = allButtons[i];
                                    button.interactable = interactableButtons[i];
                                }
                                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.SandboxBuyConstructors);
                            };
                            constructionButton.onClick.AddListener(onClick);
                        },
                        Singleton<Configuration>.Instance.Localization.GetText(BUY_CONSTRUCTORS_STRING)
                    ));
                }
            }
        }
    }

    void LaunchHeroesQuarryOpened() {
        StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false,
            delegate {
                // The step is recorded in the callback passed to ShowTutorial; no button locking
                // is involved in this hint.
                Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.SandboxHeroesQuarryOpened);
            },
            Singleton<Configuration>.Instance.Localization.GetText(OPEN_HEROES_QUARRY_STRING)
            ));
    }

    /// <summary>
    /// Several handlers can reach this: the village menu, closed dialogs and finished
    /// constructions. The running flag keeps a second call from locking the buttons again and
    /// overwriting the saved flags.
    /// </summary>
    void LaunchTrainingCircusBuiltEvent() {
        if (!mTrainingCircusBuiltEventRunning) {
            mTrainingCircusBuiltEventRunning = true;
            var currentMenu = Singleton<HudController>.Instance.CurrentMenu;
            if (currentMenu.GetType() == typeof(VillageMenu)) {
                var village = currentMenu as VillageMenu;

                Button[] allVillageButtons = village.gameObject.GetComponentsInChildren<Button>();
                Button[] hudButtons = Singleton<HudController>.Instance.userPanel.GetComponentsInChildren<Button>();
                Button[] resourceButtons = Singleton<HudController>.Instance.resourceBarsPanel.GetComponentsInChildren<Button>();

                mAllVillageHudButtons = new List<UnityEngine.UI.Button>(allVillageButtons);
                mAllVillageHudButtons.AddRange(hudButtons);
                mAllVillageHudButtons.AddRange(resourceButtons);

                mVillageButtonsInteractableState = new bool[mAllVillageHudButtons.Count]; //backup interactable state button

                DisableButtons(mAllVillageHudButtons, mVillageButtonsInteractableState);

                // Circus buildings are activated through Tutorial; LaunchInfoAboutTrainingFighters
                // later undoes this with RestoreVillage.
                Singleton<Tutorial>.Instance.ActivateBuildings(mVillage.BuildingLots, BuildingType.TrainCircus);

                var trainCircusController = mVillage.BuildingLots.Find(x =>
                    x.Building != null && x.Building.Type == BuildingType.TrainCircus && !x.Building.IsBeingBuilt
                );

                if (trainCircusController) {
                    StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false,
                        delegate {
                            // The hand is placed at a fixed world position, not attached to the
                            // transform as MakeHandFollow does elsewhere.
                            Singleton<TutorialPanel>.Instance.ShowHand(trainCircusController.transform.position);
                        },
                        Singleton<Configuration>.Instance.Localization.GetText(TRAINING_CIRCUS_FINISHED_PART_1)
                    ));
                }
            }
        }
    }

    /// <summary>
    /// Needs no check of its own, because OnSubmenuShown has already confirmed that the selected
    /// building is the circus.
    /// </summary>
    void LaunchTrainingCircusHandOverTrainButton() {
        var buildingButton = Singleton<SubMenuController>.Instance.buildingButton.transform;
        Singleton<TutorialPanel>.Instance.MakeHandFollow(buildingButton);
    }

    /// <summary>
    /// Ends the circus hint: the village is restored, the saved button flags are put back, the hand
    /// is hidden, and then the second message shows and the step is recorded.
    /// </summary>
    void LaunchInfoAboutTrainingFighters() {
        Singleton<Tutorial>.Instance.RestoreVillage();
        // The null test covers a training menu opened before LaunchTrainingCircusBuiltEvent has
        // locked anything, when the field is still unset.
        for (int i = 0; mAllVillageHudButtons != null && i < mAllVillageHudButtons.Count; i++) {
            var button = mAllVillageHudButtons[i];
            button.interactable = mVillageButtonsInteractableState[i];
        }
        Singleton<TutorialPanel>.Instance.HideHand();
        StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false,
             delegate {
                 Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.SandboxTrainingCircusBuilt);
             },
             Singleton<Configuration>.Instance.Localization.GetText(TRAINING_CIRCUS_FINISHED_PART_2)
         ));
    }

    void LaunchLinedUpFighterTrainingInfo(HudMenu menu) {
        var stadiumMenu = menu as StadiumMenu;
        StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false,
             delegate {
                 // The pointing coroutine is started and the step recorded immediately, without
                 // waiting for the three-second pointing to end.
                 StartCoroutine(LaunchPointOutTrainingFighter(stadiumMenu));
                 Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.SandboxFighterTraining);
             },
             Singleton<Configuration>.Instance.Localization.GetText(FIGHTER_TRAINING_STRING)
         ));
    }

    IEnumerator LaunchPointOutTrainingFighter(StadiumMenu menu) {
        // Points the hand at the first fighter in the stadium list that is training and lined up,
        // and hides it after three seconds; if none is found, nothing shows.
        var fighter = menu.FighterList.Find(x => x.mFighter.IsTraining && x.mFighter.IsLinedUp);

        if (fighter != null) {
            Singleton<TutorialPanel>.Instance.MakeHandFollow(fighter.transform);
            yield return new WaitForSeconds(3f);
            Singleton<TutorialPanel>.Instance.HideHand();
        }
    }

    void LaunchStadiumUpgradedEvent() {
        StartCoroutine(Singleton<TutorialPanel>.Instance.ShowTutorial(true, false,
             delegate {
                 Singleton<Cache>.Instance.CompleteTutorial(TutorialStep.SandboxStadiumUpgraded);
             },
             Singleton<Configuration>.Instance.Localization.GetText(STADIUM_UPGRADED_STRING)
         ));
    }
    #endregion

    /// <summary>
    /// Saves each button's current flag at the same index before turning it off, so the array must
    /// be at least as long as the list.
    /// </summary>
    static void DisableButtons(List<UnityEngine.UI.Button> allButtons, bool[] interactableButtons) {
        for (int i = 0; i < allButtons.Count; i++) {
            var button = allButtons[i];
            interactableButtons[i] = button.interactable;
            button.interactable = false;
        }
    }
}
