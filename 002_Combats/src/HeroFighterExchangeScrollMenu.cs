/*
 * Menu that trades one non-hero fighter for a chosen hero, with one horizontally snapping page per
 * fighter. Init clears and respawns the fighter slots and one pagination toggle per slot, sets the
 * quarry background, subscribes to each slot's OnSell and initializes the scroll. Update keeps the
 * HUD title in step with the page in view. Selling a slot calls the cache's BuyHero with the hero
 * and currency given to Init, then shows a confirmation whose accept raises OnHeroBought and
 * closes the menu through OnMenuDone. OnRemoval recentres the scroll and drops the slot listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// UnityEvent carrying the hero bought and the fighter given up for it; marked Serializable so
/// Unity can serialize it.
/// </summary>
[Serializable]
public class HeroBoughtEvent : UnityEngine.Events.UnityEvent<HeroDefinition, Fighter> { }

public class HeroFighterExchangeScrollMenu : HudMenu
{
    public static readonly MenuType MENU_TYPE                   = MenuType.HeroFighterExchangeScroll;
    private static readonly string  HERO_BOUGHT_TITLE           = "084.text.title";
    private static readonly string  HERO_BOUGHT_BODY            = "084.text.body";

    /// <summary>
    /// Resource bars the HUD shows while this menu is open.
    /// </summary>
    private static readonly ResourceBar[] BARS_REQUIRED = { ResourceBar.Gold, ResourceBar.Shields};

    [Header("Prefabs")] 
    public FighterExchangeSlotController FighterSlotPrefab;
    public Sprite[] HeroesQuarrySprites;
    public UnityEngine.UI.Toggle PaginationToggle;

    [Header("References")]
    public UnityEngine.UI.Image BuildingBackgroundImage;
    public UnityEngine.UI.Extensions.HorizontalScrollSnap Scroll;

    private HeroDefinition                      mHeroToBuy;
    private HeroesQuarryCurrency                mCurrency;
    private List<FighterExchangeSlotController> mSlots;
    private List<UnityEngine.UI.Toggle>         mPaginationToggles;

    public HeroBoughtEvent OnHeroBought         = new HeroBoughtEvent();
    /// <summary>
    /// Page whose fighter name was last pushed to the HUD title; -1 means none, so the next valid
    /// page always sets the title.
    /// </summary>
    private int mLastScreen                     = -1;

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
        return string.Empty;
    }

    //----------------------------------------------------------------------
    public override void OnFocusGained()
    {
        base.OnFocusGained();
        // Resetting to -1 makes Update reapply the title after another menu had focus, even if the
        // page has not changed.
        mLastScreen = -1;
        ShowInfoPopup();
    }

    //----------------------------------------------------------------------
    public override void OnRemoval()
    {   
        // Recentres on the first page before the slot listeners are dropped.
        Scroll.CenterOn(0);
        Unsubscribe(mSlots);
    }

    //----------------------------------------------------------------------
    private void Update()
    {   
        int screen = Scroll.CurrentScreen();
        // Pages outside the range of existing slots are ignored, and the title is only set when
        // the page changes.
        if(screen != mLastScreen && screen >= 0 && screen < mSlots.Count)
        {
            Singleton<HudController>.Instance.SetTitle(mSlots[screen].Fighter.Name);
            mLastScreen = screen;
        }
    }

    //----------------------------------------------------------------------
    public void Init(HeroDefinition heroToBuy, HeroesQuarryCurrency currency)
    {
        mHeroToBuy = heroToBuy;
        mCurrency = currency;

        // Order matters: pagination is sized from mSlots, so slots must be rebuilt first, and
        // Subscribe needs the new slot list.
        EmptyContainer();
        PopulateContainer();

        EmptyPagination();
        PopulatePagination();

        UpdateBackgroundSprite();
        
        Subscribe(mSlots);
        // Runs last so the scroll initializes with the freshly spawned pages and toggles in place.
        Scroll.TryInitialize(true);
    }

    //----------------------------------------------------------------------
    private void ShowInfoPopup()
    {   
        Singleton<DefaultDialogManager>.Instance.ShowDialogId(Dialogs.DialogId.Dialog_083);
    }

    //----------------------------------------------------------------------
    private void OnFighterSell(Fighter fighter)
    {
        // The purchase happens here, before the dialog; the dialog only confirms it, and its
        // second delegate does nothing.
        Singleton<Cache>.Instance.BuyHero(mHeroToBuy, fighter, mCurrency);

        Localisation loc = Singleton<Configuration>.Instance.Localization;
        Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(loc.GetText(HERO_BOUGHT_TITLE), loc.GetText(HERO_BOUGHT_BODY, mHeroToBuy.Name), loc.GetText(Localisation.ACCEPT),
            delegate()
            {
                if(OnHeroBought != null)
                {
                    OnHeroBought.Invoke(mHeroToBuy, fighter);
                }

                if(OnMenuDone != null)
                {
                    // OnHeroBought is raised before the menu closes, so HeroesQuarryMenu can mark
                    // itself dirty first.
                    OnMenuDone.Invoke(this, false);
                }
            },
            delegate()
            {

            },
            Dialogs.DialogId.Dialog_084);
    }

    //----------------------------------------------------------------------
    private void UpdateBackgroundSprite()
    {
        Building quarry = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.HeroesQuarry);
        if(quarry != null)
        {
            // Quarry level is clamped to the last sprite, so level 5 with three sprites shows
            // index 2.
            int level = Mathf.Min(HeroesQuarrySprites.Length-1, quarry.Level);
            if (HeroesQuarrySprites != null && HeroesQuarrySprites.Length > 0)
            {
                BuildingBackgroundImage.overrideSprite = HeroesQuarrySprites[level];
            }
        }
    }

    //----------------------------------------------------------------------
    private void PopulateContainer()
    {   
        Transform container = Scroll.GetComponent<UnityEngine.UI.ScrollRect>().content;

        // Heroes are filtered out, so only regular fighters get a slot.
        List<Fighter> fighters = Singleton<Cache>.Instance.Team.Fighters.FindAll(x => x.IsHero == false);
        mSlots = new List<FighterExchangeSlotController>();
        for (int count = 0; count < fighters.Count; count++)
        {
            FighterExchangeSlotController fighterSlot = FighterSlotPrefab.Spawn(container);
            // Scale is forced to one after parenting, so slots show at their prefab size.
            fighterSlot.transform.localScale = Vector3.one;
            fighterSlot.Init(fighters[count]);
            mSlots.Add(fighterSlot);
        }
    }

    //----------------------------------------------------------------------
    private void EmptyContainer()
    {
        if (mSlots != null)
        {
            while (mSlots.Count > 0)
            {
                // Each slot is detached from the scroll content before it is recycled, so it no
                // longer sits among the pages.
                mSlots[0].transform.SetParent(null);
                mSlots[0].Recycle<FighterExchangeSlotController>();
                mSlots.RemoveAt(0);
            }
        }
    }

    //----------------------------------------------------------------------
    private void PopulatePagination()
    {
        if (mSlots != null)
        {
            mPaginationToggles = new List<UnityEngine.UI.Toggle>();
            for (int count = 0; count < mSlots.Count; count++ )
            {
                // One toggle per slot keeps the pagination count equal to the page count.
                var toggle = PaginationToggle.Spawn(Scroll.Pagination.transform);
                toggle.transform.localScale = Vector3.one;
                mPaginationToggles.Add(toggle);
            }
        }
    }

    //----------------------------------------------------------------------
    private void EmptyPagination()
    {
        if(mPaginationToggles != null)
        {
            while (mPaginationToggles.Count > 0)
            {
                mPaginationToggles[0].transform.SetParent(null);
                mPaginationToggles[0].Recycle<UnityEngine.UI.Toggle>();
                mPaginationToggles.RemoveAt(0);
            }
        }
    }

    //----------------------------------------------------------------------
    private void Subscribe(List<FighterExchangeSlotController> slots)
    {
        for (int count = 0; count < slots.Count; count++)
        {
            // Paired with Unsubscribe in OnRemoval; each Init adds listeners only to the newly
            // spawned slots.
            slots[count].OnSell.AddListener(OnFighterSell);
        }
    }

    //----------------------------------------------------------------------
    private void Unsubscribe(List<FighterExchangeSlotController> slots)
    {
        if (slots != null)
        {
            for (int count = 0; count < slots.Count; count++)
            {
                slots[count].OnSell.RemoveListener(OnFighterSell);
            }
        }
    }
}
