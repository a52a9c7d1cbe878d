/*
 * Heroes quarry screen that lists heroes in three tier rows and opens the recruit scroll for a
 * tapped hero. On first focus, or after a purchase marked it dirty, Refresh sets the background by
 * quarry level and asks the backend for the hero list. The callback keeps the heroes that are not
 * excluded and are unlocked at the current quarry level, rebuilds each row and resubscribes to the
 * slots' selection. It also watches HudController.OnMenuShown for the exchange menu, so a hero
 * bought there sets mDirty and the list is fetched again on the next focus. OnRemoval drops these
 * listeners and clears mInitialized.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class HeroesQuarryMenu : HudMenu
{
    public static readonly string HEROES_QUARRY_NAME = "000.text.heroes.quarry.name";
    private static readonly string LEVEL_REQUIRED = "210.text.available.on.level.x";
    public static readonly MenuType MENU_TYPE               = MenuType.HeroesQuarry;
    private static readonly ResourceBar[] BARS_REQUIRED     = { ResourceBar.Gold, ResourceBar.Shields};

    [Header("Prefabs")]
    public HeroSlotController HeroSlotPrefab;
    public Sprite[] HeroesQuarrySprites;

    [Header("References")]
    public Image BuildingBackgroundImage;
    public HeroesRowController TopContainer;
    public HeroesRowController MiddleContainer;
    public HeroesRowController BottomContainer;

    /// <summary>
    /// False until a successful backend reply arrives, and reset on removal so the next focus
    /// refreshes and resubscribes.
    /// </summary>
    private bool mInitialized = false;

    private List<HeroDefinition> mAvailableHeroes;
    private HeroFighterExchangeScrollMenu mSellMenu;
    /// <summary>
    /// Set when a hero is bought in the exchange menu, forcing a refresh on the next focus.
    /// </summary>
    private bool mDirty = false;

    //----------------------------------------------------------------------
    public override ResourceBar[] GetBarsRequired()
    {
        return BARS_REQUIRED;
    }

    //----------------------------------------------------------------------
    public override MenuType GetMenuType()
    {
        return MENU_TYPE;
    }

    //----------------------------------------------------------------------
    public override string GetTitle()
    {
        return Singleton<Configuration>.Instance.Localization.GetText(HEROES_QUARRY_NAME);
    }

    //----------------------------------------------------------------------
    public override void OnFocusGained()
    {
        base.OnFocusGained();

        // Refresh only issues a request; mInitialized becomes true in OnHeroesRetrieved, so a
        // reply that is not OK leads to another request on the next focus.
        if (!mInitialized || mDirty)
        {
            Refresh();
        }

        if (!mInitialized)
        {
            // Removing before adding keeps a single subscription if focus is gained again before
            // initialization completes.
            Singleton<HudController>.Instance.OnMenuShown -= OnMenuShown;
            Singleton<HudController>.Instance.OnMenuShown += OnMenuShown;
        }
    }

    //----------------------------------------------------------------------
    public override void OnRemoval()
    {
        SubscribeToHeroesSelection(false);
        Singleton<HudController>.Instance.OnMenuShown -= OnMenuShown;
        if (mSellMenu != null)
        {
            mSellMenu.OnHeroBought.RemoveListener(OnHeroBought);
        }
        mInitialized = false;
    }

    //----------------------------------------------------------------------
    private void Refresh()
    {
        UpdateBackgroundSprite();
        // The request is keyed by the cached device ID, and the reply is handled in
        // OnHeroesRetrieved.
        Singleton<Backend>.Instance.HeroesGet(Singleton<Cache>.Instance.User.DeviceID, OnHeroesRetrieved);
    }

    //----------------------------------------------------------------------
    private void UpdateBackgroundSprite()
    {
        Building quarry = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.HeroesQuarry);
        if(quarry != null)
        {   
            // Clamps the quarry level to the last sprite index, so a level beyond the array reuses
            // the final sprite.
            int level = Mathf.Min(HeroesQuarrySprites.Length-1, quarry.Level);
            if (HeroesQuarrySprites != null && HeroesQuarrySprites.Length > 0)
            {
                BuildingBackgroundImage.overrideSprite = HeroesQuarrySprites[level];
            }
        }
    }

    //----------------------------------------------------------------------
    private void OnHeroesRetrieved(BackendResponse response, List<HeroDefinition> heroesList)
    {
        if (response.Status == ResponseStatus.OK)
        {
            Building quarry = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.HeroesQuarry);
            // With no quarry building the level is -1, so only heroes with an UnlockLevel of -1 or
            // below count as available.
            int quarryLevel = (quarry != null) ? quarry.Level : -1;

            // Listeners are detached before the rows rebuild and attached afterwards, so they
            // follow whatever slots the rows now hold.
            SubscribeToHeroesSelection(false);
            // The full list still goes to InitRow so each row can find its locked heroes.
            mAvailableHeroes = heroesList.FindAll(x => !x.Excluded && x.UnlockLevel <= quarryLevel);
            InitRow(TopContainer, HeroTier.Top, heroesList);
            InitRow(MiddleContainer, HeroTier.Middle, heroesList);
            InitRow(BottomContainer, HeroTier.Bottom, heroesList);
            SubscribeToHeroesSelection(true);

            mInitialized = true;
            mDirty = false;
        }
    }

    //----------------------------------------------------------------------
    // The tier's heroes to recruit, or, while the quarry's level locks them all, the level that unlocks them
    private void InitRow(HeroesRowController row, HeroTier tier, List<HeroDefinition> heroesList)
    {
        List<HeroDefinition> heroes = mAvailableHeroes.FindAll(x => x.Tier == tier);
        List<HeroDefinition> locked = heroesList.FindAll(x => x.Tier == tier && !x.Excluded && !mAvailableHeroes.Contains(x));
        if (heroes.Count == 0 && locked.Count > 0)
        {
            // Shows the lowest unlock level plus one; locked heroes at levels 3 and 5 make the row
            // read level 4.
            int level = locked[0].UnlockLevel;
            for (int i = 1; i < locked.Count; i++)
            {
                level = Mathf.Min(level, locked[i].UnlockLevel);
            }
            row.Init(Singleton<Configuration>.Instance.Localization.GetText(LEVEL_REQUIRED, (level + 1).ToString()));
        }
        else
        {
            // The row's currency comes from its first hero and defaults to gold for an empty row.
            row.Init(heroes, (heroes.Count > 0) ? heroes[0].Currency : HeroesQuarryCurrency.Gold);
        }
    }

    //----------------------------------------------------------------------    
    private void OnMenuShown(HudMenu menu)
    {
        // An exact type match is required, so a subclass of the exchange menu would not be hooked.
        if (menu.GetType() == typeof(HeroFighterExchangeScrollMenu))
        {
            mSellMenu = menu as HeroFighterExchangeScrollMenu;
            // Remove-then-add prevents duplicate listeners when the exchange menu is shown more
            // than once.
            mSellMenu.OnHeroBought.RemoveListener(OnHeroBought);
            mSellMenu.OnHeroBought.AddListener(OnHeroBought);
        }
    }

    //----------------------------------------------------------------------
    private void OnHeroBought(HeroDefinition hero, Fighter fighter)
    {
        // The listener removes itself after one purchase; OnMenuShown adds it again when the
        // exchange menu next appears.
        mSellMenu.OnHeroBought.RemoveListener(OnHeroBought);
        mDirty = true;
    }

    //----------------------------------------------------------------------
    private void OnHeroSelected(HeroDefinition hero)
    {
        HeroesQuarryScrollMenu menu = Singleton<HudController>.Instance.OpenMenu(MenuType.HeroesQuarryScroll) as HeroesQuarryScrollMenu;
        // The scroll gets every available hero, not just the tapped tier, and is centred on the
        // tapped hero's index in that list.
        menu.Init(mAvailableHeroes);

        int selectedIndex = mAvailableHeroes.FindIndex(x => x == hero);
        menu.Scroll.CenterOn(selectedIndex);
    }

    //----------------------------------------------------------------------
    private void SubscribeToHeroesSelection(bool subscribe)
    {   
        Subscribe(TopContainer, subscribe);
        Subscribe(MiddleContainer, subscribe);
        Subscribe(BottomContainer, subscribe);
    }

    //----------------------------------------------------------------------
    private void Subscribe(HeroesRowController row, bool subscribe)
    {
        // Slots are the HeroSlotController components on the row container's direct children;
        // children without one are skipped.
        Transform container = row.HeroesContainer;
        for (int count = 0; count < container.childCount; count++)
        {
            HeroSlotController hero = container.GetChild(count).GetComponent<HeroSlotController>();
            if(hero != null)
            {   
                Subscribe(hero, subscribe);
            }
        }
    }

    private void Subscribe(HeroSlotController slot, bool subscribe)
    {
        if (subscribe)
        {
            slot.OnHeroSelected.AddListener(OnHeroSelected);
        }
        else
        {
            slot.OnHeroSelected.RemoveListener(OnHeroSelected);
        }
    }
}
