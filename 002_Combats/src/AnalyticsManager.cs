/*
 * Forwards gameplay, purchase, menu and dialog events to a GoogleAnalyticsV4 tracker as event,
 * transaction, item and screen hits. Awake keeps only the singleton instance that has a prefab
 * assigned. Start then clones that prefab, starts a session and hooks the Cache events.
 * OnSceneLoaded is called by SceneLoadedNotifier when it is enabled; it looks up the scene's IAP,
 * combat, HUD, HUD-event and dialog managers and subscribes handlers to whichever exist. Screen
 * hits share two fields: the last menu page, used to skip repeats and to re-log that page after a
 * popup closes, and the last popup shown.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Kept across scene loads through DontDestroyOnLoad. The handlers below use mAnalytics without a
/// null check, and subscriptions are only made on paths where mAnalytics is non-null.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager> {

    #region Setup

    [Header("Prefabs")]
    public GoogleAnalyticsV4 AnalyticsPrefab;

    /// <summary>
    /// Assigned in OnSceneLoaded from FindObjectOfType and used there only as presence checks; the
    /// subscriptions themselves go through each type's static instance.
    /// </summary>
    private IAPManager mIAPManager;
    private Combats.GameManager mCombatsManager;
    private HudController mHudController;
    private HudEventManager mHudEventManager;
    private DefaultDialogManager mDefaultDialogManager;

    /// <summary>
    /// Holds the prefab reference after Awake, which marks the manager as configured. Start
    /// replaces it with the instantiated child tracker that every hit is sent through.
    /// </summary>
    private GoogleAnalyticsV4 mAnalytics;

    /// <summary>
    /// Set when a popup is shown and cleared when one closes. OnDialogClosed only re-logs the menu
    /// page while this is non-null.
    /// </summary>
    private string mLastPopupOpened;
    /// <summary>
    /// Page name last handled by RegisterMenuScreen. It stays null until the first menu is shown.
    /// </summary>
    private string mLastMenuOpened;


    #region Events category

    /// <summary>
    /// Sent verbatim as the event category of each hit.
    /// </summary>
    private static readonly string TUTORIAL_CATEGORY        = "Tutorial";
    private static readonly string STADIUM_CATEGORY         = "Estadio";
    private static readonly string COMBATS_CATEGORY         = "Batallas";
    private static readonly string VILLAGE_CATEGORY         = "Villa";
    private static readonly string SHIELDS_SHOP_CATEGORY    = "Shop Escudos";

    #endregion


    #region Events name

    /// <summary>
    /// Sent verbatim as event actions. Several handlers choose between two of these based on the
    /// event's data.
    /// </summary>
    private static readonly string TUTORIAL_STEP_COMPLETED      = "Paso completado";
    private static readonly string FORMATION_SELECTED           = "Formación seleccionada";
    private static readonly string SWAPPED_FIGHTERS             = "Jugadores intercambiados";
    private static readonly string FIGHTER_HEALED               = "Jugador curado";
    private static readonly string FIGHTER_TRAINED              = "Jugador entrenado (estadio)";
    private static readonly string ATTACK_FROM_STADIUM          = "Atacar desde estadio";
    private static readonly string BATTLE_ABANDONED             = "Batalla abandonada";
    private static readonly string BATTLE_WON                   = "Batalla ganada";
    private static readonly string BATTLE_LOST                  = "Batalla perdida";
    private static readonly string BATTLE_DRAW                  = "Batalla empatada";
    private static readonly string BUILDING_CONSTRUCTED         = "Edificio construido";
    private static readonly string BUILDING_UPGRADED            = "Edificio mejorado";
    private static readonly string GOLD_COLLECTED               = "Recolección de oro";
    private static readonly string MANA_COLLECTED               = "Recolección de maná";
    private static readonly string TRAINING_SCROLL_OPENED_CIRCUS         = "Acceso a jugadores desde circo";
    private static readonly string TRAINING_SCROLL_OPENED_STADIUM        = "Acceso a jugadores desde estadio";
    private static readonly string FIGHTER_TRAINED_CIRCUS       = "Jugador entrenando (circo)";
    private static readonly string ATTACK_FROM_VILLAGE          = "Atacar desde villa";
    private static readonly string CHAT_OPENED                  = "Acceso a chat";
    private static readonly string SHIELDS_SHOP                 = "Tienda de Escudos";
    private static readonly string BUNDLE_PURCHASED             = "Compra completada";
    private static readonly string BUNDLE_PURCHASE_CANCELED     = "Compra cancelada";
    private static readonly string BUNDLE_PURCHASE_ERROR        = "Error en compra";

    #endregion


    #region Events pages

    /// <summary>
    /// Page names passed to LogScreen, numeric prefix included. The trailing comments give the
    /// MenuType each one is mapped from in RegisterMenuScreen.
    /// </summary>
    private static readonly string VILLAGE_SCREEN              = "010 Villa";                       //MenuType.Village
    private static readonly string CONSTRUCTION_SCREEN         = "021 Construcción";                //MenuType.Construction
    private static readonly string SHIELDS_SHOP_SCREEN         = "060 Compra Escudos Premium";      //MenuType.ShieldsShop
    private static readonly string SETTINGS_SCREEN             = "904 Opciones Generales";          //MenuType.Settings
    private static readonly string STADIUM_SCREEN              = "111 Estadio";                     //MenuType.Stadium
    private static readonly string TRAINING_SCREEN             = "040 Scroll Entrenamiento";        //MenuType.Training
    private static readonly string HEROES_QUARRY_SCREEN        = "080 Cantera de Héroes";           //MenuType.HeroesQuarry
    private static readonly string HEROES_QUARRY_SCROLL_SCREEN = "085 Scroll Héroes disponibles";   //MenuType.HeroesQuarryScroll
    private static readonly string HEROES_QUARRY_SELL_FIGHTER_SCREEN   = "083 Scroll venta de jugadores";    //MenuType.HeroFighterExchangeScroll

    /// <summary>
    /// Popup pages logged directly by the info and upgrade dialog handlers rather than through
    /// RegisterMenuScreen.
    /// </summary>
    private static readonly string INFO_SCREEN                 = "024 Popup Info Edificios";
    private static readonly string UPGRADE_SCREEN              = "038 Popup Actualización Edificios";

    /// <summary>
    /// Combat-flow pages chosen from Combats.GameManager.State in OnCombatsStateChanges.
    /// </summary>
    private static readonly string LOBBY_SCREEN                = "200 Lobby Multiplayer";
    private static readonly string ROULETTE_SCREEN             = "202 Selección de área de juego";
    private static readonly string COMBAT_SCREEN               = "203 Combate";
    private static readonly string RESULTS_SCREEN              = "203 Resultado combate";

    #endregion

    #endregion


    #region MonoBehaviour methods implementation

    /// <summary>
    /// Only the registered singleton with a prefab assigned survives and is kept across scene
    /// loads. Any other copy, including a singleton with no prefab, destroys its GameObject and
    /// leaves mAnalytics null.
    /// </summary>
    void Awake() {
        if (Singleton<AnalyticsManager>.Instance == this && AnalyticsPrefab != null) {
            mAnalytics = AnalyticsPrefab;
            DontDestroyOnLoad(Singleton<AnalyticsManager>.Instance);
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Runs only when Awake kept the prefab. The version and dryRun flag are set before Instantiate
    /// so the clone inherits them, and the clone is parented under this object.
    /// </summary>
    void Start() {
        if (mAnalytics != null) {
            AnalyticsPrefab.bundleVersion = Application.version;
            AnalyticsPrefab.dryRun = false;

            mAnalytics = Instantiate(AnalyticsPrefab);
            mAnalytics.transform.SetParent(transform);
            mAnalytics.StartSession();
            
            // The Cache hooks are added only here; scene-specific managers are handled in
            // OnSceneLoaded.
            Subscribe(Cache.Instance);
        }
    }

#endregion


    #region Public methods

    /// <summary>
    /// Each manager is searched for with FindObjectOfType and, if one is found, its static instance
    /// is subscribed. Only the IAP manager has its listeners removed before they are added again.
    /// This keeps a single pair of purchase listeners on an IAPManager that is found in several
    /// scenes.
    /// </summary>
    public void OnSceneLoaded() {
        if (mAnalytics != null) {
            if ((mIAPManager = FindObjectOfType<IAPManager>()) != null) {
                Unsubscribe(IAPManager.Instance);
                Subscribe(IAPManager.Instance);
            }

            if ((mCombatsManager = FindObjectOfType<Combats.GameManager>()) != null) {
                Subscribe(Combats.GameManager.Instance);
            }

            if ((mHudController = FindObjectOfType<HudController>()) != null) {
                Subscribe(HudController.Instance);
            }

            if ((mHudEventManager = FindObjectOfType<HudEventManager>()) != null) {
                Subscribe(HudEventManager.instance);
            }

            if ((mDefaultDialogManager = FindObjectOfType<DefaultDialogManager>()) != null) {
                Subscribe(DefaultDialogManager.Instance);
            }
        } else {
            // Reached when Awake did not keep a prefab. In that case no subscriptions are made.
            Debug.LogWarning("Analytics Manager is not correctly setup.");
        }
    }

    #endregion


    #region Private Methods

    #region Cache events

    /// <summary>
    /// The label is the step's ToString, so renaming TutorialStep members changes the reported
    /// labels.
    /// </summary>
    private void OnTutorialStepCompleted(TutorialStep step) {
        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(TUTORIAL_CATEGORY)
                            .SetEventAction(TUTORIAL_STEP_COMPLETED)
                            .SetEventLabel(step.ToString()));
    }

    private void OnFormationChanged(Formation formation) {
        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(STADIUM_CATEGORY)
                            .SetEventAction(FORMATION_SELECTED)
                            .SetEventLabel(formation.ToString()));
    }

    /// <summary>
    /// Only the action is logged; which fighters were swapped is not reported.
    /// </summary>
    private void OnFightersSwapped(Fighter fighter, Fighter otherFighter) {
        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(STADIUM_CATEGORY)
                            .SetEventAction(SWAPPED_FIGHTERS));
    }

    private void OnFighterHealed(Fighter fighter) {
        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(STADIUM_CATEGORY)
                            .SetEventAction(FIGHTER_HEALED));
    }

    /// <summary>
    /// Logs only when the HUD's current menu is exactly a TrainingMenu, because a subclass would
    /// not match GetType. The referring building picks the category, and any referer other than
    /// TrainCircus is reported as stadium training. Nothing is logged when there is no HUD
    /// controller.
    /// </summary>
    private void OnFighterStartsTraining(TrainingProcess training) {
        if (HudController.Instance != null) {
            HudMenu menu = HudController.Instance.CurrentMenu;
            if (menu.GetType() == typeof(TrainingMenu)) {
                TrainingMenu trainingMenu = menu as TrainingMenu;
                if (trainingMenu.Referer.Type == BuildingType.TrainCircus) {
                    mAnalytics.LogEvent(new EventHitBuilder()
                                        .SetEventCategory(VILLAGE_CATEGORY)
                                        .SetEventAction(FIGHTER_TRAINED_CIRCUS)
                                        .SetEventLabel(training.Fighter.AttributeTraining.ToString())
                    );

                } else {
                    mAnalytics.LogEvent(new EventHitBuilder()
                                        .SetEventCategory(STADIUM_CATEGORY)
                                        .SetEventAction(FIGHTER_TRAINED)
                                        .SetEventLabel(training.Fighter.AttributeTraining.ToString())
                    );
                }
            }
        }
    }

    /// <summary>
    /// Any menu type other than Stadium is reported as an attack from the village.
    /// </summary>
    private void OnAttackButtonWasPressed(HudMenu context) {
        string category;
        string action;

        if (context.GetMenuType() == MenuType.Stadium) {
            category = STADIUM_CATEGORY;
            action = ATTACK_FROM_STADIUM;
        } else {
            category = VILLAGE_CATEGORY;
            action = ATTACK_FROM_VILLAGE;
        }

        mAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory(category)
                                .SetEventAction(action)
        );
    }

    private void OnBattleAbandoned() {
        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(COMBATS_CATEGORY)
                            .SetEventAction(BATTLE_ABANDONED));
    }

    /// <summary>
    /// A higher visitorScore is logged as a win and a higher localScore as a loss. For example,
    /// local 1 and visitor 3 gives BATTLE_WON, local 3 and visitor 1 gives BATTLE_LOST, and equal
    /// scores give BATTLE_DRAW.
    /// </summary>
    private void OnBattleEnded(int localScore, int visitorScore) {
        string action;
        if (visitorScore > localScore) {
            action = BATTLE_WON;
        } else if (localScore > visitorScore) {
            action = BATTLE_LOST;
        } else {
            action = BATTLE_DRAW;
        }

        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(COMBATS_CATEGORY)
                            .SetEventAction(action));
    }

    /// <summary>
    /// A building at level -1 is counted as a new construction, and any other level as an upgrade.
    /// Both hits are labelled with the building type.
    /// </summary>
    private void OnBuildingStarted(ConstructionProcess process) {
        string action = string.Empty;
        if (process.Building.Level == -1) {
            action = BUILDING_CONSTRUCTED;
        } else {
            action = BUILDING_UPGRADED;
        }

        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(VILLAGE_CATEGORY)
                            .SetEventAction(action)
                            .SetEventLabel(process.Building.Type.ToString())
        );
    }

    /// <summary>
    /// The collected amount goes in the event value. A resource other than Gold or Mana leaves the
    /// action as an empty string, and the hit is still sent.
    /// </summary>
    private void OnResourceCollected(ResourceGenerator generator, int amount) {
        string action = string.Empty;
        switch (generator.Resource) {
            case Resource.Gold: action = GOLD_COLLECTED; break;
            case Resource.Mana: action = MANA_COLLECTED; break;
        }

        mAnalytics.LogEvent(new EventHitBuilder()
                            .SetEventCategory(VILLAGE_CATEGORY)
                            .SetEventAction(action)
                            .SetEventValue(amount)
        );
    }

    /// <summary>
    /// Only Stadium and TrainCircus referers produce a hit; other building types are ignored.
    /// </summary>
    private void OnTrainingScrollOpened(Building referer) {
        if (referer.Type == BuildingType.Stadium) {
            mAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory(STADIUM_CATEGORY)
                                .SetEventAction(TRAINING_SCROLL_OPENED_STADIUM)
            );
        } else if (referer.Type == BuildingType.TrainCircus) {
            mAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory(VILLAGE_CATEGORY)
                                .SetEventAction(TRAINING_SCROLL_OPENED_CIRCUS)
            );
        }
    }

    private void OnChatOpened() {
    }

    #endregion


    #region IAP events

    /// <summary>
    /// A null transactionID skips all three hits. Otherwise the purchase is sent as an event, then
    /// as a transaction whose revenue is the localized price converted from decimal, and then as
    /// one item with quantity 1. The item carries the same transaction ID, which ties it to that
    /// transaction. shieldsBought is not sent.
    /// </summary>
    private void OnPurchaseValidated(Product product, int shieldsBought) {
        if (product.transactionID != null) {
            mAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory(SHIELDS_SHOP_CATEGORY)
                                .SetEventAction(BUNDLE_PURCHASED)
                                .SetEventLabel(product.definition.storeSpecificId)
            );
            mAnalytics.LogTransaction(new TransactionHitBuilder()
                                        .SetTransactionID(product.transactionID)
                                        .SetAffiliation(SHIELDS_SHOP)
                                        .SetRevenue(Decimal.ToDouble(product.metadata.localizedPrice))
                                        .SetCurrencyCode(product.metadata.isoCurrencyCode)
            );
            mAnalytics.LogItem(new ItemHitBuilder()
                                .SetTransactionID(product.transactionID)
                                .SetName(product.metadata.localizedTitle)
                                .SetSKU(product.definition.storeSpecificId)
                                .SetPrice(Decimal.ToDouble(product.metadata.localizedPrice))
                                .SetCurrencyCode(product.metadata.isoCurrencyCode)
                                .SetQuantity(1)
            );
        }
    }

    /// <summary>
    /// User cancellation and every other failure reason map to two different actions. Both are
    /// labelled with the store-specific product ID.
    /// </summary>
    private void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
        if (reason == PurchaseFailureReason.UserCancelled) {
            mAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory(SHIELDS_SHOP_CATEGORY)
                                .SetEventAction(BUNDLE_PURCHASE_CANCELED)
                                .SetEventLabel(product.definition.storeSpecificId)
            );
        } else {
            mAnalytics.LogEvent(new EventHitBuilder()
                                .SetEventCategory(SHIELDS_SHOP_CATEGORY)
                                .SetEventAction(BUNDLE_PURCHASE_ERROR)
                                .SetEventLabel(product.definition.storeSpecificId)
            );
        }
    }

    #endregion


    #region Pages methods

    /// <summary>
    /// Maps the menu type to a page name, falling back to the village page for unlisted types. A
    /// page is logged only when it differs from the previous menu page. Opening Stadium twice in a
    /// row logs once, while Village, Stadium, Village logs three times. The page is remembered
    /// either way so that OnDialogClosed can restore it.
    /// </summary>
    private void RegisterMenuScreen(HudMenu menu) {
        string page;
        switch (menu.GetMenuType()) {
            case MenuType.Village:                  page = VILLAGE_SCREEN;              break;
            case MenuType.Construction:             page = CONSTRUCTION_SCREEN;         break;
            case MenuType.ShieldsShop:              page = SHIELDS_SHOP_SCREEN;         break;
            case MenuType.Settings:                 page = SETTINGS_SCREEN;             break;
            case MenuType.Stadium:                  page = STADIUM_SCREEN;              break;
            case MenuType.Training:                 page = TRAINING_SCREEN;             break;
            case MenuType.HeroesQuarry:             page = HEROES_QUARRY_SCREEN;        break;
            case MenuType.HeroesQuarryScroll:       page = HEROES_QUARRY_SCROLL_SCREEN; break;
            case MenuType.HeroFighterExchangeScroll:    page = HEROES_QUARRY_SELL_FIGHTER_SCREEN;   break;

            default:                                page = VILLAGE_SCREEN;              break;
        }

        if (mLastMenuOpened == null || page != mLastMenuOpened) {
            mAnalytics.LogScreen(page);
        }
        mLastMenuOpened = page;
    }


    /// <summary>
    /// Popup screens are logged every time, without the repeat check used for menus. They are
    /// remembered so that closing the popup restores the menu page.
    /// </summary>
    private void OnInfoDialogShown() {
        mAnalytics.LogScreen(INFO_SCREEN);
        mLastPopupOpened = INFO_SCREEN;
    }

    private void OnUpgradeDialogShown() {
        mAnalytics.LogScreen(UPGRADE_SCREEN);
        mLastPopupOpened = UPGRADE_SCREEN;
    }

    /// <summary>
    /// Serves both OnDialogShown and OnSimpleDialogShown; the enum member name itself is used as
    /// the page name.
    /// </summary>
    private void OnDialogShown(Dialogs.DialogId dialogID) {
        mAnalytics.LogScreen(dialogID.ToString());
        mLastPopupOpened = dialogID.ToString();
    }

    /// <summary>
    /// Re-logs the underlying menu page when a tracked popup closes and a menu has already been
    /// seen. A second close with no new popup logs nothing, because the popup is cleared here.
    /// </summary>
    private void OnDialogClosed() {
        if (mLastPopupOpened != null && mLastMenuOpened != null) {
            mAnalytics.LogScreen(mLastMenuOpened);
        }
        
        mLastPopupOpened = null;
    }


    /// <summary>
    /// States other than the four listed leave screen null, and nothing is logged.
    /// </summary>
    private void OnCombatsStateChanges(Combats.GameManager.State state) {
        string screen = null;

        switch (state) {
            case Combats.GameManager.State.Lobby:       screen = LOBBY_SCREEN;      break;
            case Combats.GameManager.State.Roulette:    screen = ROULETTE_SCREEN;   break;
            case Combats.GameManager.State.Combat:      screen = COMBAT_SCREEN;     break;
            case Combats.GameManager.State.Results:     screen = RESULTS_SCREEN;    break;
        }

        if (screen != null) {
            mAnalytics.LogScreen(screen);
        }
    }
    #endregion

    #region Extra events

    /// <summary>
    /// Any ErrorBattles recorded when the cache initializes are reported as a single abandoned
    /// battle, however many there are.
    /// </summary>
    private void OnCacheInitialized() {
        if (Cache.Instance.ErrorBattles.Count > 0) {
            OnBattleAbandoned();
        }
    }

    /// <summary>
    /// The page is registered first. Training menus then also report which building opened the
    /// scroll.
    /// </summary>
    private void OnMenuOpened(HudMenu menu) {

        RegisterMenuScreen(menu);

        if (menu.GetMenuType() == MenuType.Training) {
            TrainingMenu trainingMenu = menu as TrainingMenu;
            OnTrainingScrollOpened(trainingMenu.Referer);
        }
    }

    /// <summary>
    /// The HUD event carries no context, so the current menu is read from HudController at click
    /// time to tell a stadium attack from a village one.
    /// </summary>
    private void OnAttackButtonHudEvent() {
        HudMenu currentMenu = HudController.Instance.CurrentMenu;
        OnAttackButtonWasPressed(currentMenu);
    }

    #endregion

    #region Subscription methods

    /// <summary>
    /// Adds every Cache handler; Unsubscribe(Cache) removes the same eight.
    /// </summary>
    private void Subscribe(Cache cache) {
        cache.OnInitialized.AddListener(OnCacheInitialized);
        cache.OnTutorialCompleted.AddListener(OnTutorialStepCompleted);
        cache.OnFormationChanged.AddListener(OnFormationChanged);
        cache.OnFightersSwapped.AddListener(OnFightersSwapped);
        cache.OnFighterHealed.AddListener(OnFighterHealed);
        cache.OnTrainingStarted.AddListener(OnFighterStartsTraining);
        cache.OnBuildingStart.AddListener(OnBuildingStarted);
        cache.OnResourceCollected.AddListener(OnResourceCollected);
    }

    private void Unsubscribe(Cache cache) {
        if (cache != null) {
            cache.OnInitialized.RemoveListener(OnCacheInitialized);
            cache.OnTutorialCompleted.RemoveListener(OnTutorialStepCompleted);
            cache.OnFormationChanged.RemoveListener(OnFormationChanged);
            cache.OnFightersSwapped.RemoveListener(OnFightersSwapped);
            cache.OnFighterHealed.RemoveListener(OnFighterHealed);
            cache.OnTrainingStarted.RemoveListener(OnFighterStartsTraining);
            cache.OnBuildingStart.RemoveListener(OnBuildingStarted);
            cache.OnResourceCollected.RemoveListener(OnResourceCollected);
        }
    }

    private void Subscribe(IAPManager manager) {
        manager.OnPurchaseValidated.AddListener(OnPurchaseValidated);
        manager.OnPurchaseHasFailed.AddListener(OnPurchaseFailed);
    }

    private void Unsubscribe(IAPManager manager) {
        if (manager != null) {
            manager.OnPurchaseValidated.RemoveListener(OnPurchaseValidated);
            manager.OnPurchaseHasFailed.RemoveListener(OnPurchaseFailed);
        }
    }

    /// <summary>
    /// State changes use a C# event (+=), while battle results use a UnityEvent listener.
    /// </summary>
    private void Subscribe(Combats.GameManager manager) {
        manager.OnStateStarts += OnCombatsStateChanges; 
        manager.OnBattleFinished.AddListener(OnBattleEnded);
    }

    private void Unsubscribe(Combats.GameManager manager) {
        if (manager != null) {
            manager.OnBattleFinished.RemoveListener(OnBattleEnded);
        }
    }

    private void Subscribe(HudController controller) {
        controller.OnMenuShown += OnMenuOpened;
    }

    private void Unsubscribe(HudController controller) {
        if (controller != null) {
            controller.OnMenuShown -= OnMenuOpened;
        }
    }

    /// <summary>
    /// The manager argument is not used. Listening goes through HudEventManager's static methods,
    /// keyed by the UserClickOnFight event.
    /// </summary>
    private void Subscribe(HudEventManager manager) {
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnFight, OnAttackButtonHudEvent);
    }

    private void Unsubscribe(HudEventManager manager) {
        HudEventManager.StopListening(UIEvents.HudEvents.UserClickOnFight, OnAttackButtonHudEvent);
    }

    /// <summary>
    /// OnDialogShown is registered on two events, so both dialog kinds log their DialogId.
    /// </summary>
    private void Subscribe(DefaultDialogManager manager) {
        manager.OnInfoDialogShown.AddListener(OnInfoDialogShown);
        manager.OnUpgradeDialogShown.AddListener(OnUpgradeDialogShown);
        manager.OnDialogShown.AddListener(OnDialogShown);
        manager.OnSimpleDialogShown.AddListener(OnDialogShown);
        manager.OnDialogClosed.AddListener(OnDialogClosed);
    }

    private void Unsubscribe(DefaultDialogManager manager) {
        manager.OnInfoDialogShown.RemoveListener(OnInfoDialogShown);
        manager.OnUpgradeDialogShown.RemoveListener(OnUpgradeDialogShown);
        manager.OnDialogClosed.RemoveListener(OnDialogClosed);
    }
    #endregion

    #endregion
}
