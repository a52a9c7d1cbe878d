/*
 * Lists the buildings that can be placed on an empty lot and takes the player's choice through a
 * chain of checks before building. Init fills the container with pooled slots, and each slot is
 * enabled only while fewer buildings of that type exist than the stadium level allows. A choice
 * then goes through a free-worker check, a gold check that may offer a shields exchange, and a
 * shields check that may open the shields shop. Finally Construct places the building and reports
 * the menu done. The selected type and the shields cost stay in fields between dialog callbacks
 * and are reset when the menu is removed.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class ConstructionMenuEvent : UnityEvent<ConstructionMenu> { }
public class ConstructionMenu : HudMenu {
    public static readonly string TITLE = "021.text.construction.title";
    public static readonly string BUY_SHIELDS_TITLE = "901.text.title";
    public static readonly string BUY_SHIELDS_BODY = "901.text.content";


    public static readonly BuildingType[] AVAILABLE_BUILDINGS = new BuildingType[] { BuildingType.GoldMine,
                                                                                     BuildingType.ManaExtractor,
                                                                                     BuildingType.TrainCircus };

    public static readonly MenuType MENU_TYPE = MenuType.Construction;
    private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[] { ResourceBar.Gold, ResourceBar.Shields };

    public ConstructionMenuEvent OnBuildingListFilled = new ConstructionMenuEvent();
    public NewBuildingSlotGUI BuildingSlotPrefab;
    public Transform BuildingSlotContainer;
    
    private List<BuildingConfiguration> mBuildingConfigurationList;
    private BuildingController mBuildingLot;

    private BuildingType mSelectedType;
    private int mShieldsCost;

    private FreeWorkerDialogController mFreeWorkerController;

    /// <summary>
    /// The pool is prepared with four slot instances. The configuration list is built now if the
    /// configuration is ready, or else when it signals that it is initialized.
    /// </summary>
    private void Start() {
        BuildingSlotPrefab.CreatePool(4);
        
        if (Configuration.Instance.IsInitialized) {
            Initialize();
        } else {
            Configuration.Instance.OnInitialized.AddListener(Initialize);
        }
    }

    public void Init(BuildingController buildingLot) {
        mBuildingLot = buildingLot;

        // Slots from an earlier opening are freed first, so the list is not filled twice.
        FreeBuildingSlotsContainer();

        // Covers Init being called before the configuration listener has run Initialize.
        if (mBuildingConfigurationList == null) {
            Initialize();
        }

        Village village = buildingLot.Village;
        List<Building> buildingList = Cache.Instance.Buildings;

        Building stadium = buildingList.Find(x => x.Type == BuildingType.Stadium);
        // A negative stadium level is treated as 0 before caps are looked up; for example, Level
        // -1 gives cap lookups at level 0.
        int stadiumLevel = (stadium.Level >= 0) ? stadium.Level : 0;

        for (int i = 0; i < mBuildingConfigurationList.Count; i++) {
            BuildingConfiguration currentBuilding = mBuildingConfigurationList[ i ];
            // The slot picture is the first sprite in the village's visual entry for this building
            // type.
            Sprite visualSprite = village.buildingVisuals.Find(x => x.buildingType == currentBuilding.Type).sprites[ 0 ];

            NewBuildingSlotGUI buildingSlot = BuildingSlotPrefab.Spawn(BuildingSlotContainer);
            buildingSlot.transform.localScale = Vector3.one;
            buildingSlot.Init(mBuildingConfigurationList[ i ].Type, visualSprite);
            // These handlers are removed again in Unsubscribe when the menu is removed.
            buildingSlot.OnBuildingSelected += OnBuildingSelected;
            
            int constructedAmount = buildingList.FindAll(x => x.Type == currentBuilding.Type).Count;
            int maxCap = Configuration.Instance.Buildings.GetConfiguration(currentBuilding.Type).GetMaxCap(stadiumLevel);
            // A slot stays clickable only below the cap: with 2 gold mines built and a cap of 2,
            // the button is disabled.
            buildingSlot.GetComponent<UnityEngine.UI.Button>().interactable = (constructedAmount < maxCap);
        }

        // If the container is empty, the player is told nothing can be built and the menu closes
        // itself instead of raising OnBuildingListFilled.
        if(BuildingSlotContainer.childCount == 0 ) {
            Notifications.Instance.ShowNotification( Configuration.Instance.Localization.GetText( Notifications.CANT_BUILD ) );
            if( OnMenuDone != null ) {
                OnMenuDone.Invoke( this, true );
            }
        } else if (OnBuildingListFilled != null) {
			OnBuildingListFilled.Invoke(this);
		}
    }

    public void OnBuildingSelected(BuildingType type) {
        mSelectedType = type;
        CheckFreeWorkers(mSelectedType);
    }

    public override MenuType GetMenuType() {
        return MENU_TYPE;
    }

    public override ResourceBar[] GetBarsRequired() {
        return BARS_REQUIRED;
    }

    public override string GetTitle() {
        return Configuration.Instance.Localization.GetText(TITLE);
    }

    public override void OnRemoval() {
        OnScreenRemoval();
    }

    #region Callbacks
    /// <summary>
    /// Once the free-worker dialog is accepted, the building it passes back is finished through the
    /// cache, and the flow goes on to the gold check for the stored type.
    /// </summary>
    private void OnFreeWorkersAccept(Building building, int shieldsCost) {
        Unsubscribe(mFreeWorkerController);
		Cache.Instance.FinishBuilding( building );

        CheckEnoughGold(mSelectedType);
		
    }

    private void OnFreeWorkersCancel(Building building, int shieldsCost) {
        Unsubscribe(mFreeWorkerController);
    }

    /// <summary>
    /// Accepting the exchange goes on only if the user holds the shields cost worked out in
    /// CheckEnoughGold.
    /// </summary>
    private void OnExchangeShieldsAccept() {
        CheckEnoughShields();
    }

    private void OnExchangeShieldsCancel() {
        // Do nothing
    }

    private void OnBuyShieldsAccept() {
        HudController.Instance.OpenMenu(MenuType.ShieldsShop);
    }

    private void OnBuyShieldsCancel() {
        // Do nothing
    }

    #endregion

    private void CheckFreeWorkers(BuildingType type) {
        // With no free constructors, a free-worker dialog component is added to the dialog
        // manager's object and this menu listens for its answer. Otherwise the flow goes straight
        // to the gold check.
        if (Cache.Instance.FreeConstructors <= 0) {
            mFreeWorkerController = DefaultDialogManager.Instance.gameObject.AddComponent<FreeWorkerDialogController>();
            Subscribe(mFreeWorkerController);
            mFreeWorkerController.Init();
        } else
            CheckEnoughGold(type);
    }

    private void CheckEnoughGold(BuildingType type) {
        // Any gold shortfall is converted into a shields price and offered as an exchange. For
        // example, a shortfall of 300 gold becomes whatever the conversion values give for 300
        // gold, and that figure is kept in mShieldsCost for the accept callback.
        int extraGoldRequired = Checker.ExtraGoldRequired(type, 0);
        if (extraGoldRequired > 0) {
            mShieldsCost = Configuration.Instance.ConversionValues.Convert(Resource.Gold, extraGoldRequired);
            DefaultDialogManager.Instance.ExchangeForShieldsDialog(Resource.Gold, extraGoldRequired, mShieldsCost, OnExchangeShieldsAccept, OnExchangeShieldsCancel);
        } else
            Construct(type, 0);
    }

    private void CheckEnoughShields() {
        // Too few shields sends the player to the shields shop instead of building.
        if (Cache.Instance.User.Shields >= mShieldsCost)
            Construct(mSelectedType, mShieldsCost);
        else
            OnBuyShieldsAccept();
    }

    private void Construct(BuildingType type, int shieldCost) {
        // The new building goes on the lot's tile, and OnMenuDone with true closes the menu.
        mBuildingLot.Village.NewBuilding(type, mBuildingLot.TilePosition);

        if (OnMenuDone != null)
            OnMenuDone.Invoke(this, true);
    }

    private void OnScreenRemoval() {
        // Slot handlers are removed before the slots are freed, while the slots are still children
        // of the container.
        Unsubscribe();
        FreeBuildingSlotsContainer();
        mBuildingLot = null;
        mSelectedType = BuildingType.Unknown;
        mShieldsCost = 0;
        mFreeWorkerController = null;
    }

    private void FreeBuildingSlotsContainer() {
        // Children are copied into a list first, so the loop does not rely on the container's
        // child indices while slots are being removed.
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < BuildingSlotContainer.childCount; i++)
            children.Add(BuildingSlotContainer.GetChild(i));

        for (int i = 0; i < children.Count; i++)
            children[i].GetComponent<NewBuildingSlotGUI>().Remove();
    }

    private void Initialize() { 
        // Configurations follow the order of AVAILABLE_BUILDINGS, which sets the order of the
        // slots in Init.
        mBuildingConfigurationList = new List<BuildingConfiguration>();
        for (int i = 0; i < AVAILABLE_BUILDINGS.Length; i++)
            mBuildingConfigurationList.Add(Configuration.Instance.Buildings.GetConfiguration(AVAILABLE_BUILDINGS[ i ]));
    }

    private void Unsubscribe() {
        for (int i = 0; i < BuildingSlotContainer.childCount; i++) {
            NewBuildingSlotGUI child = BuildingSlotContainer.GetChild(i).GetComponent<NewBuildingSlotGUI>();
            child.OnBuildingSelected -= OnBuildingSelected;
        }
    }

    private void Subscribe(FreeWorkerDialogController freeWorkerController) {
        freeWorkerController.OnAcceptExchange += OnFreeWorkersAccept;
        freeWorkerController.OnCancelExchange += OnFreeWorkersCancel;
    }

    private void Unsubscribe(FreeWorkerDialogController freeWorkerController) {
        freeWorkerController.OnAcceptExchange -= OnFreeWorkersAccept;
        freeWorkerController.OnCancelExchange -= OnFreeWorkersCancel;
    }
}
