/*
 * Drives the pop-up menu shown when a building lot in the village is selected. Init must run
 * first: it wires the five buttons, caches localized labels, precomputes top-level production and
 * storage figures, and listens for finished constructions on Cache. OnBuildingLotSelected is the
 * main entry. It stores the selection, hides every type-dependent button, fills the shared
 * DefaultDialogManager info panel and sliders for the building type, re-enables the buttons that
 * apply, hooks resource collection, then shows the menu. The upgrade button starts a chain of
 * dialogs (requirements, training, free constructors, gold or shields) that ends in
 * Cache.UpgradeBuilding.
 */
using System;
using System.Collections.Generic;
using static Dialogs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SubMenuController : Singleton<SubMenuController>
{

    [Header("Scene Dependencies")]
    [Space(5)]

    public GameObject subMenuObject;
    public Text subMenuTitleText;

    public Button buildingButton;
    public Image BuildingIcon;
    public Text buildingButtonText;

    public Button infoButton;
    public Text infoButtonText;

    public Button upgradeButton;
    public Text upgradeButtonText;

    public Button collectButton;
    public Text collectButtonText;
    public GameObject imageMana;
    public GameObject imageGold;

    public Button finishButton;
    public Text finishButtonText;

    /// <summary>
    /// Both events fire from ShowSubMenu and HideSubMenu, including when a button handler hides the
    /// menu before opening a dialog.
    /// </summary>
    public UnityEvent OnSubmenuClosed = new UnityEvent();
    public UnityEvent OnSubmenuOpened = new UnityEvent();

    /// <summary>
    /// Used both in the menu title and as the building button label; OnBuildingLotSelected sets it
    /// per building type before UpdatePanelTexts reads it.
    /// </summary>
    public string selectedBuildingName= string.Empty;
    [Space(5)]

    [Space(10)]
    [Header("Localization values")]

    public string stadiumBuildingTextId;
    public string manaBuildingTextId;
    public string goldBuildingTextId;
    public string TrainingBuildingId;
    public string HeroesBuildingId;

    [Space(10)]
    public string infoButtonTextId;
    public string upgradeButtonTextId;
    public string collectButtonTextId;
    public string finishButtonTextId;
    public string levelTextId;

    [Header("Icon values")]
    public Sprite TrainCircusIcon;
    public Sprite StadiumIcon;
    public Sprite HeroesQuarryIcon;

    /// <summary>
    /// Resolved texts cached by LocalizeAllIds so panel refreshes do not query the localization
    /// table again.
    /// </summary>
    private String stadiumBuildingTextLocalized;
    private String manaBuildingTextLocalized;
    private String goldBuildingTextLocalized;
    private String TrainingBuildingLocalized;
    private String CircusBuildingLocalized;
    private String HeroesBuildingLocalized;
    private String infoButtonTextLocalized;
    private String upgradeButtonTextLocalized;
    private String collectButtonTextLocalized;
    private String finishButtonTextLocalized;
    private String levelTextLocalized;

    /// <summary>
    /// Localization keys handed to FreeWorkerDialogController.Init when the finish button opens the
    /// finish-with-shields dialog.
    /// </summary>
    public static readonly string DIALOG_029_TITLE = "029.text.title";
    public static readonly string DIALOG_029_CONTENT = "029.text.content";

    /// <summary>
    /// Shared dialog manager whose info panel, sliders and upgrade preview widgets are filled in
    /// for each selection; assigned in Init.
    /// </summary>
    private DefaultDialogManager defaultDialog;

    /// <summary>
    /// Current selection; null until the first OnBuildingLotSelected call, so methods that
    /// dereference it assume a lot has been selected.
    /// </summary>
    public BuildingController selectedBuildingController;

    [Header("Events")]    
    public UnityEvent OnBuildingButtonClicked = new UnityEvent();
    public UnityEvent OnCollectButtonClicked = new UnityEvent();
    public UnityEvent OnInfoButtonClicked = new UnityEvent();
    public UnityEvent OnUpgradeButtonClicked = new UnityEvent();
    public UnityEvent OnFinishButtonClicked = new UnityEvent();

    private BuildingType selectedBuildingType;

    private int selectedBuildingLevel;
    /// <summary>
    /// Shield price computed in CheckEnoughGold and read later by CheckEnoughShields once the
    /// exchange dialog is accepted.
    /// </summary>
    private int mShieldsCost;

    /// <summary>
    /// Info dialog details for the selected type, fetched in UpdatePanelTexts' sibling
    /// UpdateInfoPanel and then edited per type in OnBuildingLotSelected.
    /// </summary>
    private ModalPanelDetails infoPanel;
    /// <summary>
    /// Generator component of the selected building, or null; set by SetupResourceCollection and
    /// used by the collect button and by Unsubscribe().
    /// </summary>
    private ResourceGeneratorController mGeneratorController;
    /// <summary>
    /// Dialog component added at run time; the free-constructor path and the finish path both store
    /// their instance here, and the finish path clears it once answered.
    /// </summary>
    private FreeWorkerDialogController mFreeWorker;

    private Village mVillage;
    /// <summary>
    /// Smallest stored amount that makes OnResourceAvailableChanged enable the collect button.
    /// </summary>
    public static readonly int MIN_RESOURCE_TO_COLLECT = 1;

    /// <summary>
    /// Gold mine figures cached by Init from the highest level entry; maxGoldProduction is the full
    /// scale of the gold production slider.
    /// </summary>
    private BuildingConfiguration goldMineConfiguration;
    private List<Upgrade> goldLevelProperties;
    private ResourceGeneratorUpgrade lastGoldMineLevelInfo;
    private float resourceGoldPerSecond;
    private int maxGoldProduction;

    /// <summary>
    /// Same cached top-level figures for the mana extractor, used as the mana production slider's
    /// maximum.
    /// </summary>
    private BuildingConfiguration manaConfiguration;
    private List<Upgrade> manalevelProperties;
    private ResourceGeneratorUpgrade lastManaLevelInfo;
    private float resourceManaPerSecond;
    private int maxManaProduction;

    /// <summary>
    /// Stadium configuration; stLevelProperties.Count is the stadium level slider's maximum.
    /// </summary>
    private BuildingConfiguration stBuilding;
    private List<Upgrade> stLevelProperties;
    private Upgrade lastStadiumLevelInfo;

    /// <summary>
    /// Removes the building-finished listener so a disabled menu is not rebuilt; the null check
    /// covers a Cache that no longer exists.
    /// </summary>
    void OnDisable()
    {
        if (Singleton<Cache>.Instance != null)
        {
            Unsubscribe(Singleton<Cache>.Instance);
        }
    }

    /// <summary>
    /// Call once before any selection; it sets defaultDialog and the max-production values that
    /// OnBuildingLotSelected reads.
    /// </summary>
    public void Init()
    {
        buildingButton.onClick.AddListener(ClickOnBuildingButton);
        collectButton.onClick.AddListener(ClickOnCollectButton);
        infoButton.onClick.AddListener(ClickOnInfoButton);
        upgradeButton.onClick.AddListener(ClickOnUpgradeButton);
        finishButton.onClick.AddListener(ClickOnFinishButton);

        // Labels must be resolved before UpdatePanelTexts copies them into the button texts.
        LocalizeAllIds();
        UpdatePanelTexts();

        // Common properties
        goldMineConfiguration = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.GoldMine);
        goldLevelProperties = goldMineConfiguration.LevelProperties;
        // Index Count - 1 is the highest level, so the figures below describe a fully upgraded
        // building.
        lastGoldMineLevelInfo = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.GoldMine).LevelProperties[goldLevelProperties.Count - 1] as ResourceGeneratorUpgrade;
        // Production of the first resource the level lists, in units per second.
        resourceGoldPerSecond = lastGoldMineLevelInfo.GetProduction(lastGoldMineLevelInfo.GetAvailableResourcesProduction()[0]);
        // Seconds to hours: for example 0.5 per second gives 0.5 * 3600 = 1800 per hour, rounded
        // to the nearest integer.
        maxGoldProduction = Mathf.RoundToInt(resourceGoldPerSecond *60*60);

        manaConfiguration = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.ManaExtractor);
        manalevelProperties = manaConfiguration.LevelProperties;
        lastManaLevelInfo = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.ManaExtractor).LevelProperties[manalevelProperties.Count - 1] as ResourceGeneratorUpgrade;
        resourceManaPerSecond = lastManaLevelInfo.GetProduction(lastManaLevelInfo.GetAvailableResourcesProduction()[0]);
        maxManaProduction = Mathf.RoundToInt(resourceManaPerSecond * 60 * 60);

        stBuilding = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium);
        stLevelProperties = stBuilding.LevelProperties;
        // Taken from the stadium's highest level entry, like the mine and extractor figures above.
        lastStadiumLevelInfo = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[stLevelProperties.Count - 1];

        defaultDialog = Singleton<DefaultDialogManager>.Instance;
        mVillage = FindObjectOfType<Village>();


        // Lets OnBuildingUpgraded rebuild the menu when a selected building finishes construction;
        // OnDisable removes it.
        Subscribe(Singleton<Cache>.Instance);
    }

    // loads the localized string for each localization string id.
    public void LocalizeAllIds()
    {
        stadiumBuildingTextLocalized = StringFromId(stadiumBuildingTextId);
        manaBuildingTextLocalized = StringFromId(manaBuildingTextId);
        goldBuildingTextLocalized = StringFromId(goldBuildingTextId);
        TrainingBuildingLocalized = StringFromId(TrainingBuildingId);
        HeroesBuildingLocalized = StringFromId(HeroesBuildingId);
        infoButtonTextLocalized = StringFromId(infoButtonTextId);
        upgradeButtonTextLocalized = StringFromId(upgradeButtonTextId);
        collectButtonTextLocalized = StringFromId(collectButtonTextId);
        finishButtonTextLocalized = StringFromId(finishButtonTextId);
        levelTextLocalized = StringFromId(levelTextId);
    }

    /// <summary>
    /// Refreshes the title and building button label only when a lot is selected, because the title
    /// reads the selected building's level; the fixed button labels are always set.
    /// </summary>
    public void UpdatePanelTexts()
    {
        if (selectedBuildingController != null)
        {
            subMenuTitleText.text = GetSubMenuTitle();
            buildingButtonText.text = selectedBuildingName;
        }

        infoButtonText.text = infoButtonTextLocalized;
        upgradeButtonText.text = upgradeButtonTextLocalized;
        collectButtonText.text = collectButtonTextLocalized;
        finishButtonText.text = finishButtonTextLocalized;
    }

    /// <summary>
    /// Building.Level is zero-based, so one is added for display; with name "Mine", level text "Lv"
    /// and Level 2 the title reads "Mine (Lv 3)".
    /// </summary>
    public string GetSubMenuTitle()
    {
        return selectedBuildingName + " (" + levelTextLocalized + " " + (selectedBuildingController.Building.Level + 1) + ")";
    }

    public void SetSelectedBuildingName(string  buildingName)
    {
        selectedBuildingName = buildingName;
    }

    /// <summary>
    /// Returns the selected building's zero-based level; -1 appears for a building with no finished
    /// level, and -2 signals that nothing is selected.
    /// </summary>
    public int GetSelectedBuildingLevel()
    {
        if (selectedBuildingController != null)
        {
            return selectedBuildingController.Building.Level;
        }
        else
        {
            return -2;
        }
    }

    /// <summary>
    /// Thin wrapper over Configuration.Localization.GetText used for every label id.
    /// </summary>
    public string StringFromId(string id)
    {
        return Singleton<Configuration>.Instance.Localization.GetText(id);
    }

    // hide all buildings-type-dependent GameObjects. 
    public void hideDynamicsElements()
    {
        // Every button and resource image starts hidden so each building case only turns on what
        // applies to it.
        imageMana.SetActive(false);
        imageGold.SetActive(false);
        collectButton.gameObject.SetActive(false);
        buildingButton.gameObject.SetActive(false);
        upgradeButton.gameObject.SetActive(false);
        finishButton.gameObject.SetActive(false);
        infoButton.gameObject.SetActive(false);
    }

    public void ShowSubMenu()
    {
        subMenuObject.SetActive(true);
        if (OnSubmenuOpened != null)
        {
            OnSubmenuOpened.Invoke();
        }
    }

    public void HideSubMenu()
    {
        subMenuObject.SetActive(false);
        if (OnSubmenuClosed != null)
        {
            OnSubmenuClosed.Invoke();
        }
    }


    /// <summary>
    /// Plays the info sound, opens the type's info dialog and hides this menu; UpdateInfoPanel
    /// added ShowSubMenu to that dialog's first button, which brings the menu back.
    /// </summary>
    public void ClickOnInfoButton()
    {
        Singleton<SoundManager>.Instance.PlaySoundByName("InfoPanel");
        defaultDialog.ShowInfoDialog(selectedBuildingController.Building.Type);
        HideSubMenu();
        if (OnInfoButtonClicked != null)
        {
            OnInfoButtonClicked.Invoke();
        }
    }

    public void ClickOnCollectButton()
    {
        // Unity's object truth test, so a destroyed generator component is skipped too; when the
        // building has no generator only the event fires.
        if (mGeneratorController)
        {
            mGeneratorController.Collect();
        }
        if (OnCollectButtonClicked != null)
        {
            OnCollectButtonClicked.Invoke();
        }
    }

    public void ClickOnBuildingButton()
    {
        // Only Stadium, TrainCircus and HeroesQuarry open a HUD menu; any other type just raises
        // OnBuildingButtonClicked.
        switch (selectedBuildingController.Building.Type)
        {
            case BuildingType.Stadium:
                Singleton<HudController>.Instance.OpenMenu(MenuType.Stadium);     
                break;
            case BuildingType.TrainCircus:
                // When fighters are training in this circus, the training menu is scrolled to the
                // first one in the list.
                HudMenu menu = Singleton<HudController>.Instance.OpenMenu(MenuType.Training);
                TrainingCircusController circusController = selectedBuildingController.GetComponent<TrainingCircusController>();
                List<Fighter> fighterBeingTrained = circusController.FightersTrainingHere;
                 if (circusController != null && fighterBeingTrained.Count > 0)
                {
                    TrainingMenu trainingMenu = menu as TrainingMenu;
                    trainingMenu.CenterOnFighter(fighterBeingTrained[0]);
                }
                break;
            case BuildingType.HeroesQuarry:
                Singleton<HudController>.Instance.OpenMenu(MenuType.HeroesQuarry);
                break;
        }
        if (OnBuildingButtonClicked != null)
        {
            OnBuildingButtonClicked.Invoke();
        }
    }

    /// <summary>
    /// The upgrade dialog receives ClickOnAcceptUpgrade as its accept action and an empty cancel
    /// action, and the menu is hidden while it is shown.
    /// </summary>
    public void ClickOnUpgradeButton()
    {
        defaultDialog.ShowUpgradeDialog(selectedBuildingController, ClickOnAcceptUpgrade, () =>
        { });
        HideSubMenu();
        if (OnUpgradeButtonClicked != null)
        {
            OnUpgradeButtonClicked.Invoke();
        }
    }


    /// <summary>
    /// First step of the upgrade chain: requirements of the next level, then CheckTraining,
    /// CheckFreeWorkers, CheckEnoughGold and, if gold is short, a shields exchange.
    /// </summary>
    private void ClickOnAcceptUpgrade()
    {
        Building building = selectedBuildingController.Building;
        // Level + 1 is the next level's index; a building at level -1 reads entry 0.
        Upgrade nextLevelProperties = Singleton<Configuration>.Instance.Buildings.GetConfiguration(building.Type).LevelProperties[building.Level + 1];
        Requirement unmetRequirement = Checker.GetUnmetRequirement(nextLevelProperties.Requirements);
        // Stadiums skip this requirement dialog even when a requirement is unmet.
        if (building.Type != BuildingType.Stadium && unmetRequirement != null)
        {
            string dataId = string.Empty;
            if (unmetRequirement.Type == Requirement.REQUIREMENT_TYPE_BUILDING)
            {
                BuildingType type = BuildingsConfiguration.ParseBuildingType(unmetRequirement.DataID);
                dataId = Singleton<Configuration>.Instance.Buildings.GetConfiguration(type).Name;
            }
            // The required level is shown one-based: a requirement with Level 2 inserts "3" into
            // the body text.
            string content = Singleton<Configuration>.Instance.Localization.GetText(Localisation.BODY_025, (unmetRequirement.Level + 1).ToString());
            string acceptText = Singleton<Configuration>.Instance.Localization.GetText(Localisation.ACCEPT);
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(Localisation.TITLE_025, content, acceptText, () =>
            { }, () =>
            { }, DialogId.Dialog_025);
        }
        else
        {
            CheckTraining(selectedBuildingController);
        }

    }

    /// <summary>
    /// Blocks the upgrade with dialog 903 while any fighter trains in the building's circus;
    /// otherwise continues to the constructor check.
    /// </summary>
    private void CheckTraining(BuildingController buildingController)
    {
        TrainingCircusController circus = buildingController.Circus;
        if (circus != null && circus.FightersTrainingHere.Count > 0)
        {
            string title = Singleton<Configuration>.Instance.Localization.GetText(Localisation.TITLE_903);
            string content = Singleton<Configuration>.Instance.Localization.GetText(Localisation.BODY_903);
            string buttonText = Singleton<Configuration>.Instance.Localization.GetText(Localisation.ACCEPT);
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(title, content, buttonText, () =>
            { }, () =>
            { }, DialogId.Dialog_903);
        }
        else
        {
            CheckFreeWorkers(selectedBuildingController.Building);
        }
    }

    /// <summary>
    /// Accepting the gold-for-shields exchange re-checks the shield balance against the stored
    /// mShieldsCost.
    /// </summary>
    private void OnExchangeShieldsAccept()
    {
        CheckEnoughShields();
    }

    /// <summary>
    /// Shown when shields are short; opens the shields shop menu.
    /// </summary>
    private void OnBuyShieldsAccept()
    {
        Singleton<HudController>.Instance.OpenMenu(MenuType.ShieldsShop);
    }

    /// <summary>
    /// With no free constructor a free-worker dialog is created and its accept event continues the
    /// chain in OnFreeWorkersAccept; otherwise the gold check runs at once.
    /// </summary>
    private void CheckFreeWorkers(Building building)
    {
        if (Singleton<Cache>.Instance.FreeConstructors <= 0)
        {
            // Add the FreeWorkerDialogController to the same GameObject as DefaultDialogManager to ease hiding it when the village goes offline
            mFreeWorker = Singleton<DefaultDialogManager>.Instance.gameObject.AddComponent<FreeWorkerDialogController>();
            mFreeWorker.OnAcceptExchange += OnFreeWorkersAccept;
            mFreeWorker.Init();
        }
        else
        {
            CheckEnoughGold(building);
        }
    }

    /// <summary>
    /// With enough shields the building passed back by the dialog is finished through Cache, the
    /// handler is detached, and the selected building moves on to the gold check. When shields are
    /// short the handler stays attached and the shop dialog is offered.
    /// </summary>
    private void OnFreeWorkersAccept(Building building, int shieldsCost)
    {
        if (Singleton<Cache>.Instance.User.Shields >= shieldsCost)
        {
            Singleton<Cache>.Instance.FinishBuilding(building);
            mFreeWorker.OnAcceptExchange -= OnFreeWorkersAccept;
            CheckEnoughGold(selectedBuildingController.Building);
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(Localisation.TITLE_901, Localisation.BODY_901,
                Localisation.ACCEPT, OnBuyShieldsAccept, () => { }, DialogId.Dialog_901);
        }
    }

    /// <summary>
    /// ExtraGoldRequired reports the gold shortfall for the next level; any positive amount is
    /// priced in shields and offered as an exchange, and zero or less upgrades directly.
    /// </summary>
    private void CheckEnoughGold(Building building)
    {
        int extraGoldRequired = Checker.ExtraGoldRequired(building.Type, building.Level + 1);
        if (extraGoldRequired > 0)
        {
            // The price is kept in a field because CheckEnoughShields runs later from the dialog
            // callback and needs it.
            mShieldsCost = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Gold, extraGoldRequired);
            Singleton<DefaultDialogManager>.Instance.ExchangeForShieldsDialog(Resource.Gold, extraGoldRequired, mShieldsCost, OnExchangeShieldsAccept, () =>
            {

            });
        }
        else
        {
            UpgradeBuilding(building);
        }
    }

    /// <summary>
    /// Reached only after the exchange dialog is accepted; compares the user's shields with the
    /// price stored by CheckEnoughGold.
    /// </summary>
    private void CheckEnoughShields()
    {
        if (Singleton<Cache>.Instance.User.Shields >= mShieldsCost)
        {
            UpgradeBuilding(selectedBuildingController.Building);
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(Localisation.TITLE_901, Localisation.BODY_901,
                Localisation.ACCEPT, OnBuyShieldsAccept, () => { }, DialogId.Dialog_901);
        }
    }

    /// <summary>
    /// Last step of the chain: plays the build sound and asks Cache to upgrade the selected
    /// controller's building.
    /// </summary>
    private void UpgradeBuilding(Building building)
    {
        Singleton<SoundManager>.Instance.PlaySoundByName("Build");
        Singleton<Cache>.Instance.UpgradeBuilding(selectedBuildingController.Building, true);
    }


    /// <summary>
    /// Finds the selected building's running construction and offers to finish it with shields. The
    /// dialog lives on the DefaultDialogManager object, and its accept and cancel events go to the
    /// OnFinishWithShields handlers.
    /// </summary>
    public void ClickOnFinishButton()
    {
        ConstructionProcess process = Singleton<Cache>.Instance.FindConstructionProcess(selectedBuildingController.Building);
        if (process != null)
        {
            mFreeWorker = Singleton<DefaultDialogManager>.Instance.gameObject.AddComponent<FreeWorkerDialogController>();
            Subscribe(mFreeWorker);
            // This Init overload receives the construction process and the dialog 029 title and
            // content keys.
            mFreeWorker.Init(process, DIALOG_029_TITLE, DIALOG_029_CONTENT);
        }
        else
        {
            Debug.LogError("Construction process not found.", selectedBuildingController);
        }
        if (OnFinishButtonClicked != null)
        {
            OnFinishButtonClicked.Invoke();
        }
    }

    /// <summary>
    /// Finishes the selected building when the user has enough shields, otherwise offers the shop.
    /// Both branches detach and drop the dialog, so the next finish click starts with a new one.
    /// </summary>
    private void OnFinishWithShieldsAccept(Building building, int shieldCost)
    {
        if (Singleton<Cache>.Instance.User.Shields >= shieldCost)
        {
            Singleton<Cache>.Instance.FinishBuilding(selectedBuildingController.Building);
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(Localisation.TITLE_901, Localisation.BODY_901,
                Localisation.ACCEPT, OnBuyShieldsAccept, () => { }, DialogId.Dialog_901);
        }

        Unsubscribe(mFreeWorker);
        mFreeWorker = null;
    }

    /// <summary>
    /// Cancelling only detaches and drops the dialog reference, leaving the construction as it was.
    /// </summary>
    private void OnFinishWithShieldsCancel(Building building, int shieldCost)
    {
        // The dialogs are closed
        Unsubscribe(mFreeWorker);
        mFreeWorker = null;
    }

    /// <summary>
    /// The dialog overload of Subscribe; the Cache overload below handles the building-finished
    /// event.
    /// </summary>
    private void Subscribe(FreeWorkerDialogController freeWorkerController)
    {
        freeWorkerController.OnAcceptExchange += OnFinishWithShieldsAccept;
        freeWorkerController.OnCancelExchange += OnFinishWithShieldsCancel;
    }

    private void Unsubscribe(FreeWorkerDialogController freeWorkerController)
    {
        if (freeWorkerController != null)
        {
            freeWorkerController.OnAcceptExchange -= OnFinishWithShieldsAccept;
            freeWorkerController.OnCancelExchange -= OnFinishWithShieldsCancel;
        }
    }

    /// <summary>
    /// Prepares the type's info dialog for the selected building. At level -1 the info button is
    /// hidden and the method returns before setting the sprite, the reopen action and the pop-in
    /// animation.
    /// </summary>
    public void UpdateInfoPanel()
    {
        infoPanel = defaultDialog.GetInfoDialog(selectedBuildingController.Building.Type);
        if (selectedBuildingController.Building.Level == -1){
            infoButton.gameObject.SetActive(false);
            return;
        }else{
            infoButton.gameObject.SetActive(true);
        }
        infoPanel = defaultDialog.GetInfoDialog(selectedBuildingController.Building.Type);
        infoPanel.infoSprite = GetBuildingSprite(selectedBuildingController,selectedBuildingController.Building.Level);
        // Closing the info dialog through its first button reopens this menu. The action is added
        // on each call that gets this far.
        infoPanel.button1Details.action += ShowSubMenu;
        // The menu starts at a tenth of its size and iTween scales it to full size over 0.5
        // seconds with an elastic ease-out.
        subMenuObject.transform.localScale = Vector3.one * 0.1f;
        iTween.ScaleTo(subMenuObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "ease", EaseType.easeOutElastic));
    }

    /// <summary>
    /// Hourly output of a generator type at the given zero-based level, or 0 at level -1. The
    /// type's level entries must be ResourceGeneratorUpgrade, as they are for the gold and mana
    /// cases that call it. For example 0.25 per second gives 900.
    /// </summary>
    public int GetProductionRatePerHour(BuildingType buildingType, int buildingLevel)
    {
        if (buildingLevel == -1){
            return 0;
        }
        ResourceGeneratorUpgrade levelInfo = Singleton<Configuration>.Instance.Buildings.GetConfiguration(buildingType).LevelProperties[buildingLevel] as ResourceGeneratorUpgrade;
        float resourcePerSecond = levelInfo.GetProduction(levelInfo.GetAvailableResourcesProduction()[0]);
        return Mathf.RoundToInt(resourcePerSecond * 60 * 60);
    }

    /// <summary>
    /// Storage cap of the given resource at that level, or 0 at level -1; the same generator-entry
    /// precondition applies.
    /// </summary>
    public int GetMaxStorage(BuildingType buildingType, int buildingLevel, Resource resource)
    {
        if (buildingLevel == -1){
            return 0;
        }
        ResourceGeneratorUpgrade levelInfo = Singleton<Configuration>.Instance.Buildings.GetConfiguration(buildingType).LevelProperties[buildingLevel] as ResourceGeneratorUpgrade;
        return levelInfo.GetStoreCap(resource);
    }

    /// <summary>
    /// Level -1 shows the under-construction sprite and levels within the sprite array use their
    /// own sprite. Otherwise a warning is logged and the sprite one index lower is returned.
    /// </summary>
    public Sprite GetBuildingSprite(BuildingController buildingController, int level)
    {
        if (level == -1)
        {
            return buildingController.mBuildingVisualData.beingBuiltSprite;
        }
        else if(level < buildingController.mBuildingVisualData.sprites.Length)
        {
            return buildingController.mBuildingVisualData.sprites[level];
        }
        Debug.LogWarning("Check GetBuildingSprite. out of bounds");
        return buildingController.mBuildingVisualData.sprites[level-1];
    }
    
   /// <summary>
   /// Central refresh, called on selection and again by OnBuildingUpgraded when the selected
   /// building finishes.
   /// </summary>
   public void OnBuildingLotSelected(BuildingController buildingSelected)
    {
       
        // Detaches the previous generator's listener first, so an old generator cannot keep
        // changing the collect button.
        Unsubscribe();

        selectedBuildingController = buildingSelected;

        // Empty lots and Unknown types close the menu and clear the name instead of filling it.
        if (buildingSelected.Building != null && buildingSelected.Building.Type != BuildingType.Unknown)
        {
            selectedBuildingType = buildingSelected.Building.Type;
            hideDynamicsElements();

            switch (selectedBuildingType)
            {
                case BuildingType.GoldMine:
                    {

                        UpdateInfoPanel();

                        SetSelectedBuildingName(goldBuildingTextLocalized);

                        // The slider's full scale is the top-level hourly output cached in Init,
                        // so the bar shows the current rate against the best possible one.
                        defaultDialog.slider1.barSlider.maxValue = maxGoldProduction;
                        defaultDialog.infoSprite.sprite = GetBuildingSprite(selectedBuildingController,selectedBuildingController.Building.Level);
                        // GetSelectedBuildingLevel returns -1 for an unbuilt mine, which makes the
                        // rate 0.
                        defaultDialog.slider1.barSlider.value = Mathf.RoundToInt(GetProductionRatePerHour(selectedBuildingType, GetSelectedBuildingLevel()));
                        infoPanel.slider1Details.sliderContentText = Mathf.RoundToInt(GetProductionRatePerHour(selectedBuildingType, GetSelectedBuildingLevel())) + " /H";
                        infoPanel.slider3Details.sliderContentText = GetMaxStorage(selectedBuildingType, selectedBuildingController.Building.Level, Resource.Gold).ToString();
                        // Maximum is the storage of the highest level and the bar is the current
                        // level's storage, giving a relative fill.
                        defaultDialog.slider3.MaximumValue = GetMaxStorage(selectedBuildingType, goldLevelProperties.Count - 1, Resource.Gold);
                        defaultDialog.slider3.barSlider.value = GetMaxStorage(selectedBuildingType, selectedBuildingController.Building.Level, Resource.Gold);
                        
                        if (IsUpgradeable(buildingSelected))
                        {
                            upgradeButton.gameObject.SetActive(true);
                        }

                        if (buildingSelected.Building.IsBeingBuilt)
                        {
                            finishButton.gameObject.SetActive(true);
                        }
                    }
                    break;
                case BuildingType.ManaExtractor:
                    {
                      
                        UpdateInfoPanel();

                        SetSelectedBuildingName(manaBuildingTextLocalized);

                        // Mirrors the gold case but uses slider2 and the mana storage cap.
                        defaultDialog.slider1.barSlider.maxValue = maxManaProduction;
                        defaultDialog.infoSprite.sprite = GetBuildingSprite(selectedBuildingController, selectedBuildingController.Building.Level);
                        defaultDialog.slider1.barSlider.value = Mathf.RoundToInt(GetProductionRatePerHour(selectedBuildingType, GetSelectedBuildingLevel()));
                        infoPanel.slider1Details.sliderContentText = Mathf.RoundToInt(GetProductionRatePerHour(selectedBuildingType, GetSelectedBuildingLevel())) + " /H";
                        infoPanel.slider2Details.sliderContentText = GetMaxStorage(selectedBuildingType, selectedBuildingController.Building.Level, Resource.Mana).ToString();
                        defaultDialog.slider2.MaximumValue = GetMaxStorage(selectedBuildingType, manalevelProperties.Count-1, Resource.Mana);
                        defaultDialog.slider2.barSlider.value = GetMaxStorage(selectedBuildingType, selectedBuildingController.Building.Level, Resource.Mana);

                        if (IsUpgradeable(buildingSelected))
                        {
                            // Upgrade preview: Base sliders show next-level rate and storage, Top
                            // sliders the current values. For example a rate of 900 now and 1200
                            // next fills Base to 1200 and Top to 900.
                            defaultDialog.upgradeIamge.sprite = GetBuildingSprite(selectedBuildingController, selectedBuildingController.Building.Level + 1);
                            defaultDialog.sliderUpgradeBase1.value = GetProductionRatePerHour(selectedBuildingType, GetSelectedBuildingLevel() + 1);
                            defaultDialog.sliderUpgradeTop1.value = GetProductionRatePerHour(selectedBuildingType, GetSelectedBuildingLevel());
                            defaultDialog.sliderUpgradeBase2.value = GetMaxStorage(selectedBuildingType, GetSelectedBuildingLevel() + 1, Resource.Mana);
                            defaultDialog.sliderUpgradeTop2.value = GetMaxStorage(selectedBuildingType, GetSelectedBuildingLevel(), Resource.Mana);
                            defaultDialog.sliderUpgradeBase1.gameObject.SetActive(true);
                            defaultDialog.sliderUpgradeBase2.gameObject.SetActive(true);
                            defaultDialog.sliderUpgradeTop1.gameObject.SetActive(true);
                            defaultDialog.sliderUpgradeTop2.gameObject.SetActive(true);
                            defaultDialog.sliderUpgradeBase3.gameObject.SetActive(false);
                            defaultDialog.sliderUpgradeBase3.gameObject.SetActive(false);
                            // Only the first two preview rows have values for this building, so
                            // the third header is hidden.
                            defaultDialog.headerUpgrade1.gameObject.SetActive(true);
                            defaultDialog.headerUpgrade2.gameObject.SetActive(true);
                            defaultDialog.headerUpgrade3.gameObject.SetActive(false);
                            upgradeButton.gameObject.SetActive(true);
                        }

                        if (buildingSelected.Building.IsBeingBuilt)
                        {
                            finishButton.gameObject.SetActive(true);
                        }
                    }
                    break;
                case BuildingType.Stadium:

                        UpdateInfoPanel();

                        SetSelectedBuildingName(stadiumBuildingTextLocalized);
                        
                        // Level -1 is clamped to 0 so levelInfo can be indexed while the stadium
                        // is still being built.
                        int buildingLevel = selectedBuildingController.Building.Level >= 0 ? selectedBuildingController.Building.Level : 0;
                        Upgrade levelInfo = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[buildingLevel];
                    
                        // Info texts and the level bar need a finished level; slider1 runs from
                        // the zero-based level up to the number of levels.
                        if (selectedBuildingController.Building.Level > -1)
                        {
                            infoPanel.slider2Details.sliderContentText = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[selectedBuildingController.Building.Level].GetStoreCap(Resource.Mana).ToString();
                            infoPanel.slider3Details.sliderContentText = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[selectedBuildingController.Building.Level].GetStoreCap(Resource.Gold).ToString();
                            defaultDialog.slider1.MaximumValue = stLevelProperties.Count;
                            defaultDialog.slider1.barSlider.value = selectedBuildingController.Building.Level ;
                        }

                        defaultDialog.infoSprite.sprite = GetBuildingSprite(selectedBuildingController, selectedBuildingController.Building.Level);
                    
                        BuildingConfiguration buildingConfig = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium);
                        stLevelProperties = buildingConfig.LevelProperties;
                        infoPanel.slider1Details.sliderContentText = levelTextLocalized + " " + (selectedBuildingController.Building.Level + 1);

                        // Capacities come from levelInfo, which is level 0 while unbuilt; the bars
                        // show the user's stored mana and gold totals from Cache.
                        defaultDialog.slider2.MaximumValue = levelInfo.GetStoreCap(Resource.Mana);
                        defaultDialog.slider2.BarValue = Singleton<Cache>.Instance.User.ManaStored;
                        defaultDialog.slider3.MaximumValue = levelInfo.GetStoreCap(Resource.Gold);
                        defaultDialog.slider3.BarValue = Singleton<Cache>.Instance.User.GoldStored;
                    
                        if (selectedBuildingController.Building.Level > -1)
                    {

                        // The stadium menu button needs a finished level.
                        buildingButton.gameObject.SetActive(true);
                        BuildingIcon.overrideSprite = StadiumIcon;
                    }
                 
                    if (IsUpgradeable(buildingSelected))
                    {
                        upgradeButton.gameObject.SetActive(true);
                    }

                    if (buildingSelected.Building.IsBeingBuilt)
                    {
                        finishButton.gameObject.SetActive(true);
                    }

                    break;
                case BuildingType.TrainCircus:

                        UpdateInfoPanel();

                        SetSelectedBuildingName(TrainingBuildingLocalized);
                        defaultDialog.infoSprite.sprite = GetBuildingSprite(selectedBuildingController, selectedBuildingController.Building.Level);

                        // The bar shows the one-based level out of a fixed maximum of 4, matching
                        // the "N / 4" text; Level 1 reads "2 / 4".
                        defaultDialog.slider1.SetBarValue(selectedBuildingController.Building.Level+1, 4);
                        
                        infoPanel.slider1Details.sliderContentText = (selectedBuildingController.Building.Level + 1) + " / 4";

                        if (selectedBuildingController.Building.Level > -1){
                            buildingButton.gameObject.SetActive(true);
                            BuildingIcon.overrideSprite = TrainCircusIcon;
                        }
                    
                        if (IsUpgradeable(buildingSelected)){
                            upgradeButton.gameObject.SetActive(true);
                        }

                        if (buildingSelected.Building.IsBeingBuilt)
                        {
                            finishButton.gameObject.SetActive(true);
                        }

                     break;
                case BuildingType.HeroesQuarry:
                       
                        UpdateInfoPanel();
                        SetSelectedBuildingName(HeroesBuildingLocalized);
                        defaultDialog.infoSprite.sprite = GetBuildingSprite(selectedBuildingController, selectedBuildingController.Building.Level);

                        // Total levels comes from configuration, so a level 2 quarry out of 5
                        // levels fills 3 of 5.
                        var levelTotal = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.HeroesQuarry).LevelProperties.Count;
                        var levelActual = selectedBuildingController.Building.Level +1;
                        defaultDialog.slider1.SetBarValue(levelActual, levelTotal);
                        infoPanel.slider1Details.sliderContentText = levelTextLocalized + " " + (selectedBuildingController.Building.Level + 1);
                        
                        // Shown even at level -1, overriding the hide done in UpdateInfoPanel.
                        infoButton.gameObject.SetActive(true);

                        // Upgrade and menu buttons appear only when the HUD has a HeroesQuarry
                        // menu; the menu button also needs a finished level outside construction.
                        if (Singleton<HudController>.Instance.GetMenu(MenuType.HeroesQuarry) != null)
                        {

                            if (IsUpgradeable(buildingSelected))
                                {
                                    upgradeButton.gameObject.SetActive(true);
                                }

                            if (selectedBuildingController.Building.Level > -1 && !selectedBuildingController.Building.IsBeingBuilt)
                            {
                                buildingButton.gameObject.SetActive(true);
                                BuildingIcon.overrideSprite = HeroesQuarryIcon;
                            }
                        }

                        if (buildingSelected.Building.IsBeingBuilt)
                        {
                            finishButton.gameObject.SetActive(true);
                        }

                        break;
                // Unlisted types still get the menu with every dynamic button hidden, and the
                // title uses whatever name was set last.
                default:
                    break;
            }

            // Runs after the switch so the collect button state matches the new selection;
            // UpdatePanelTexts comes next because the cases have just set the name.
            SetupResourceCollection(buildingSelected);
            UpdatePanelTexts();
            ShowSubMenu();
        }
        else
        {
            if (subMenuObject.activeSelf) HideSubMenu();
            SetSelectedBuildingName(string.Empty);
        }
    }

    /// <summary>
    /// The collect button starts enabled only when something is already stored, and later changes
    /// reach OnResourceAvailableChanged. Buildings without a generator always get a disabled
    /// button.
    /// </summary>
    private void SetupResourceCollection(BuildingController buildingSelected)
    {
        mGeneratorController = buildingSelected.GetComponent<ResourceGeneratorController>();
        if (mGeneratorController != null)
        {
            collectButton.interactable = mGeneratorController.ResourceStored > 0;
            mGeneratorController.OnResourceAvailableUpdated += OnResourceAvailableChanged;
        }
        else
        {
            collectButton.interactable = false;
        }
    }

    /// <summary>
    /// False while under construction or already at the last level; Level &gt;= Count - 1 means a
    /// type with 5 levels stops at index 4.
    /// </summary>
    public bool IsUpgradeable(BuildingController bController)
    {
        Building building = bController.Building;
        BuildingConfiguration buildingConfiguration = Singleton<Configuration>.Instance.Buildings.GetConfiguration(building.Type);

        if (bController.Building.IsBeingBuilt)
        {
            return false;
        }
        if (building.Level >= buildingConfiguration.LevelProperties.Count-1)
        {
            return false;
        }


        // Requirements are read from the entry at the current level index; Stadium and
        // HeroesQuarry at level -1 read entry 0 instead.
        int levelIndex = bController.Building.Level;
        if (levelIndex == -1)
        {
            if (bController.Building.Type == BuildingType.Stadium || bController.Building.Type == BuildingType.HeroesQuarry)
                levelIndex = 0;
        }

        List<Requirement> req = Singleton<Configuration>.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[levelIndex].Requirements;

        // Only building requirements are checked here. Each needs at least Quantity buildings of
        // that type in Cache, and every one of them at Level or higher.
        foreach (Requirement r in req)
        {
            if (r.Type == Requirement.REQUIREMENT_TYPE_BUILDING)
            {
                string typeReq = r.DataID;
                int levelReq = r.Level;
                int quantityReq = r.Quantity;

                List<Building> bs = Singleton<Cache>.Instance.Buildings;
                List<Building> foundBuildings = bs.FindAll(x => x.Type == BuildingsConfiguration.ParseBuildingType(typeReq));

                // For example, requiring 2 mines at level 1 fails with a single mine, and also
                // fails with mines at levels 1 and 0 because of the loop below.
                if (foundBuildings.Count < quantityReq)
                {
                    return false;
                }

                foreach (Building b in foundBuildings)
                {
                    if (b.Level < levelReq)
                    {
                        return false;
                    }
                }
            }
        }
        return true;

    }

    /// <summary>
    /// Called by Cache.OnBuildingFinish. The menu is rebuilt only if the finished process holds the
    /// same Building instance as the selection and the menu is visible.
    /// </summary>
    private void OnBuildingUpgraded(ConstructionProcess process)
    {
        if (selectedBuildingController != null && process.Building == selectedBuildingController.Building)
        {
            if (subMenuObject.activeSelf)
            {
                OnBuildingLotSelected(selectedBuildingController);
            }
        }
    }

    /// <summary>
    /// Turns the collect button on once stored resources reach the minimum; this handler never
    /// turns it off.
    /// </summary>
    private void OnResourceAvailableChanged(ResourceGeneratorController generator, int amountStored)
    {
        if (amountStored >= MIN_RESOURCE_TO_COLLECT && !collectButton.interactable)
        {
            collectButton.interactable = true;
        }
    }

    /// <summary>
    /// Parameterless overload for the generator listener attached in SetupResourceCollection.
    /// </summary>
    private void Unsubscribe()
    {
        if (mGeneratorController != null)
        {
            mGeneratorController.OnResourceAvailableUpdated -= OnResourceAvailableChanged;
        }
    }

    /// <summary>
    /// Registered from Init and removed from OnDisable through the overload below.
    /// </summary>
    private void Subscribe(Cache cache)
    {
        cache.OnBuildingFinish.AddListener(OnBuildingUpgraded);
    }

    private void Unsubscribe(Cache cache)
    {
        cache.OnBuildingFinish.RemoveListener(OnBuildingUpgraded);
    }
}
