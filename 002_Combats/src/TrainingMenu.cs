/*
 * Training menu that pages through the team's fighters with a horizontal scroll snap. Once both
 * cache and configuration are initialized, TryInit binds fighters to preplaced slot controllers in
 * team order and initializes the snapper. Because it is also hooked to both initialized events, it
 * can run more than once, and each run rebuilds the controller list. Update keeps the HUD title on
 * the centered fighter's name. On focus, the menu picks the building it was reached from when none
 * was set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class TrainingMenu : HudMenu
{
    public static readonly MenuType MENU_TYPE = MenuType.Training;
    private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[] { ResourceBar.Mana, ResourceBar.TrainingSlot, ResourceBar.Shields };

    public TrainingFighterController FighterControllerPrefab;

    public HorizontalScrollSnap ScrollSnapper;
    public RectTransform ContentTransform;

    /// <summary>
    /// Uses the snapper's current screen as the index, so screen N maps to the Nth slot controller.
    /// </summary>
    public TrainingFighterController CenteredFighter { get { return mFighterControllerList[ScrollSnapper.CurrentScreen()]; } }

    public TrainingFighterController[] TrainingFighterSlots;

    public Building Referer;

    private bool mInitialized;

    private List<TrainingFighterController> mFighterControllerList;

    /// <summary>
    /// Last screen whose fighter name was put in the title; -1 forces the next Update to set it
    /// again.
    /// </summary>
    private int mLastScreen;

    void Start()
    {
        TryInit();
        Singleton<Cache>.Instance.OnInitialized.AddListener(TryInit);
        Singleton<Configuration>.Instance.OnInitialized.AddListener(TryInit);
    }

    void Update()
    {
        int currentScreen = ScrollSnapper.CurrentScreen();

        // Checked against mInitialized because the controller list only exists after TryInit has
        // succeeded.
        if(mInitialized && currentScreen != mLastScreen)
        {
            Singleton<HudController>.Instance.SetTitle(mFighterControllerList[currentScreen].Fighter.Name);
            mLastScreen = currentScreen;
        }
    }

    public void TryInit()
    {
        if (Singleton<Cache>.Instance.IsInitialized == true && Singleton<Configuration>.Instance.IsInitialized == true)
        {
            var fighters = Cache.Instance.Team.Fighters;

            mFighterControllerList = new List<TrainingFighterController>();

            RectTransform[] itemTransforms = new RectTransform[fighters.Count];
            for (int i = 0; i < fighters.Count; i++)
            {
                var currentFighter = fighters[i];

                // Fighters beyond the number of slots get no controller and can't be scrolled to.
                if (i < TrainingFighterSlots.Length)
                {
                    var current = TrainingFighterSlots[i];
                    mFighterControllerList.Add(current);
                    current.Init(currentFighter);
                    itemTransforms[i] = current.transform as RectTransform;
                }
            }

            ScrollSnapper.TryInitialize(false);

            mInitialized = true;
        }
    }

    public void CenterOnFighter(Fighter fighter)
    {
        if (!mInitialized)
        {
            TryInit();
        }

        // A fighter without a slot, such as one past the slot count, leaves the view and title
        // untouched.
        int index = mFighterControllerList.FindIndex(x => x.Fighter == fighter);
        if (index < 0)
        {
            return;
        }

        ScrollSnapper.CenterOn(index);
        Singleton<HudController>.Instance.SetTitle(mFighterControllerList[index].Fighter.Name);

        // Recording the index stops Update from setting the same title again on the next frame.
        mLastScreen = index;
    }

    public override ResourceBar[] GetBarsRequired()
    {
        return BARS_REQUIRED;
    }

    public override MenuType GetMenuType()
    {
        return MENU_TYPE;
    }

    public override string GetTitle()
    {
        return string.Empty;
    }

    public override void OnFocusGained()
    {
        base.OnFocusGained();
        mLastScreen = -1;
        if (Referer == null)
        {
            var previous = Singleton<HudController>.Instance.PreviousMenu;
            if (previous != null)
            {
                // Coming from VillageMenu points Referer at the first TrainCircus building; any
                // other previous menu points it at the first Stadium, and Find leaves it null when
                // no such building exists.
                if (previous.GetType() == typeof(VillageMenu))
                {
                    Referer = Cache.Instance.Buildings.Find(x => x.Type == BuildingType.TrainCircus);
                }
                else
                {
                    Referer = Cache.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium);
                }
            }
        }
    }

    public override void OnRemoval()
    {
        // Cleared so the next focus works out the referring building again.
        Referer = null;
    }
}
