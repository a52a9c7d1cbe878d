/*
 * HUD menu that shows heroes in a snapping horizontal scroll for recruitment, with one slot and
 * one pagination toggle per hero, and sets the HUD title to the hero currently centred. Init
 * rebuilds the slots and toggles from pooled prefabs, subscribes to each slot's OnRecruit and
 * starts listening for menus being shown. A recruit request checks the user's gold or shields.
 * With enough, a cost confirmation follows. Short of gold, the user is offered to cover the gap in
 * shields. Short of shields, the user is offered the shields shop. A confirmed recruit opens the
 * exchange menu; once that menu reports a purchase, this menu reports itself done the next time it
 * regains focus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HeroesQuarryScrollMenu : HudMenu
{
    public static readonly MenuType MENU_TYPE = MenuType.HeroesQuarryScroll;

    /// <summary>
    /// Localisation keys for the title and body of the recruitment confirmation dialog.
    /// </summary>
    private static readonly string CONFIRM_BUY_HERO_TITLE = "081.text.title";
    private static readonly string CONFIRM_BUY_HERO_BODY = "081.text.body";

    /// <summary>
    /// The HUD resource bars this menu needs, returned by GetBarsRequired.
    /// </summary>
    private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[] { ResourceBar.Gold, ResourceBar.Shields };

    [HeaderAttribute("Prefabs")]
    public HeroesScrollSlotController HeroSlotPrefab;
    public Sprite[] HeroesQuarrySprites;
    public Toggle PaginationToggle;

    [HeaderAttribute("References")]
    public Image BuildingBackgroundImage;
    public HorizontalScrollSnap Scroll;

    /// <summary>
    /// The slots and toggles are kept in parallel lists of the same length, one entry per hero.
    /// </summary>
    private List<HeroesScrollSlotController> mSlots;
    private List<Toggle> mPaginationToggles;

    /// <summary>
    /// -1 means no title has been applied yet, so the next Update always sets one.
    /// </summary>
    private int mLastScreen = -1;
    /// <summary>
    /// Set once the exchange menu reports a purchase, and checked when this menu regains focus.
    /// </summary>
    private bool mReadyToClose;

    private HeroFighterExchangeScrollMenu mSellMenu;

    public override ResourceBar[] GetBarsRequired() { return BARS_REQUIRED; }

    public override MenuType GetMenuType() { return MENU_TYPE; }
    public override string GetTitle() { return string.Empty; }

    public override void OnFocusGained()
    {
        base.OnFocusGained();
        // Forces Update to reapply the title even if the centred screen hasn't changed while
        // another menu had focus.
        mLastScreen = -1;

        // This is the close path after a purchase: OnHeroBought sets the flag, and focus returning
        // here reports the menu as done.
        if (mReadyToClose && OnMenuDone != null)
            OnMenuDone(this, false);
    }

    public override void OnRemoval()
    {
        mReadyToClose = false;
        // Undoes what Init and OnMenuShown subscribed, so a later Init starts without stale
        // listeners.
        Unsubscribe(mSlots);
        HudController.Instance.OnMenuShown -= OnMenuShown;
        if (mSellMenu != null)
            mSellMenu.OnHeroBought.RemoveListener(OnHeroBought);
        // Re-centres the scroll on the first hero, so the next open starts at the beginning.
        Scroll.CenterOn(0);
    }

    private void Update()
    {
        int screen = Scroll.CurrentScreen();

        // The bounds check ignores screen indices the scroll reports outside the slot list,
        // including every index when the list is empty.
        if (screen != mLastScreen && screen >= 0 && screen < mSlots.Count)
        {
            HudController.Instance.SetTitle(mSlots[screen].Hero.Name);
            mLastScreen = screen;
        }
    }

    public void Init(List<HeroDefinition> heroes)
    {
        // Pooled slots and toggles are recycled before new ones are spawned. Subscribe must follow
        // PopulateContainer, and the scroll is initialised only after its children exist.
        EmptyContainer();
        EmptyPagination();
        PopulateContainer(heroes);
        PopulatePagination();
        Subscribe(mSlots);
        Scroll.TryInitialize(true);
        UpdateBackgroundSprite();
        mReadyToClose = false;
        // OnRemoval removes this handler again.
        HudController.Instance.OnMenuShown += OnMenuShown;
    }

    private void UpdateBackgroundSprite()
    {
        Building building = Cache.Instance.Buildings.Find(x => x.Type == BuildingType.HeroesQuarry);

        if (building != null)
        {
            // Clamps the building level to the last sprite. For example, level 5 with 3 sprites
            // uses index 2, and level 1 uses index 1. The index is computed before the emptiness
            // check but is only used when the array has entries.
            int i = Mathf.Min(HeroesQuarrySprites.Length - 1, building.Level);

            if (HeroesQuarrySprites != null && HeroesQuarrySprites.Length > 0)
                BuildingBackgroundImage.overrideSprite = HeroesQuarrySprites[i];
        }

    }

    /* Container */

    private void PopulateContainer(List<HeroDefinition> heroes)
    {
        // Slots go into the ScrollRect content, so each hero becomes one snap screen.
        Transform container = Scroll.GetComponent<ScrollRect>().content;
        mSlots = new List<HeroesScrollSlotController>();

        for (int i = 0; i < heroes.Count; i++)
        {
            HeroesScrollSlotController slot = HeroSlotPrefab.Spawn(container);
            // The scale is forced to one after spawning under the container, so the slot keeps its
            // prefab size.
            slot.transform.localScale = Vector3.one;
            slot.Init(heroes[i]);
            mSlots.Add(slot);
        }
    }

    private void EmptyContainer()
    {
        if (mSlots != null)
        {
            while (mSlots.Count > 0)
            {
                // Each slot is detached from the scroll content before it goes back to the pool,
                // and the list is drained from the front until it is empty.
                mSlots[0].transform.SetParent(null);
                mSlots[0].Recycle();
                mSlots.RemoveAt(0);
            }
        }
    }

    /* Pagination */
    private void PopulatePagination()
    {
        if (mSlots != null)
        {
            mPaginationToggles = new List<Toggle>();

            for (int i = 0; i < mSlots.Count; i++)
            {
                // Toggles are spawned under the scroll's pagination object, one per slot.
                Toggle toggle = PaginationToggle.Spawn(Scroll.Pagination.transform);
                toggle.transform.localScale = Vector3.one;
                mPaginationToggles.Add(toggle);
            }
        }
    }

    private void EmptyPagination()
    {
        if (mPaginationToggles != null)
        {
            while (mPaginationToggles.Count > 0)
            {
                // Toggles are detached and recycled the same way as slots.
                mPaginationToggles[0].transform.SetParent(null);
                mPaginationToggles[0].Recycle();
                mPaginationToggles.RemoveAt(0);
            }
        }
    }

    /* Callbacks */

    /// <summary>
    /// When "Sell Back Gold" menu appears, we subscribe to it
    /// </summary>
    /// <param name="menu"></param>
    private void OnMenuShown(HudMenu menu)
    {
        // Matches the exact type only, so a subclass of the exchange menu isn't picked up.
        // Removing before adding keeps one subscription even if the menu is shown more than once.
        if (menu.GetType() == typeof(HeroFighterExchangeScrollMenu))
        {
            mSellMenu = menu as HeroFighterExchangeScrollMenu;
            mSellMenu.OnHeroBought.RemoveListener(OnHeroBought);
            mSellMenu.OnHeroBought.AddListener(OnHeroBought);
        }
    }

    /// <summary>
    /// When hero is really bought, we send the signal to close this menu
    /// right after
    /// </summary>
    /// <param name="hero"></param>
    /// <param name="fighter"></param>
    private void OnHeroBought(HeroDefinition hero, Fighter fighter)
    {
        // The listener removes itself, so it fires once per subscription.
        mSellMenu.OnHeroBought.RemoveListener(OnHeroBought);
        mReadyToClose = true;
    }

    /// <summary>
    /// When the hero shows available to be bought, we show the
    /// player a modal to confirm the purchase
    /// </summary>
    /// <param name="hero"></param>
    /// <param name="currency"></param>
    private void OnHeroRecruit(HeroDefinition hero, HeroesQuarryCurrency currency)
    {
        // Gold
        if (currency == HeroesQuarryCurrency.Gold)
            CheckEnoughGold(hero, currency);
        // Shields
        else
            CheckEnoughShields(hero, currency);
    }

    /// <summary>
    /// Compares stored gold with the hero's gold cost. Enough gold leads to a cost confirmation;
    /// otherwise the shortfall is offered in shields.
    /// </summary>
    private void CheckEnoughGold(HeroDefinition hero, HeroesQuarryCurrency currency)
    {
        // Enough gold
        if (Cache.Instance.User.GoldStored >= hero.GoldCost)
        {
            // #081 Recruitment dialog.
            Singleton<DefaultDialogManager>.Instance.ShowCostDialog(
                Singleton<Configuration>.Instance.Localization.GetText(CONFIRM_BUY_HERO_TITLE),
                Singleton<Configuration>.Instance.Localization.GetText(CONFIRM_BUY_HERO_BODY),
                hero.GoldCost,
                delegate ()
                {
                    // Runs only when the player confirms the cost dialog.
                    Recruit(hero, currency);
                },
                delegate () { },
                Resource.Gold);
        }
        // Exchange Shields to Remove the Difference
        else
        {
            // Only the shortfall is converted. For example, a cost of 500 with 320 stored gives
            // goldNeeded 180, which ConversionValues turns into a shields price.
            int goldNeeded = hero.GoldCost - Cache.Instance.User.GoldStored;
            int shieldsCost = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Gold, goldNeeded);
            Singleton<DefaultDialogManager>.Instance.ExchangeForShieldsDialog(Resource.Gold, goldNeeded, shieldsCost,
                delegate ()
                {
                    // The shields price is fixed when the dialog opens, and the balance is
                    // rechecked only when the player confirms.
                    ExchangeShieldsToRecruit(hero, currency, shieldsCost);
                }, delegate () { });
        }
    }

    /// <summary>
    /// Nothing is deducted here. With enough shields, Recruit is called with the original currency;
    /// without them, the player is offered the shields shop.
    /// </summary>
    private void ExchangeShieldsToRecruit(HeroDefinition hero, HeroesQuarryCurrency currency, int shieldsNeeded)
    {
        if (Cache.Instance.User.Shields >= shieldsNeeded)
        {
            Recruit(hero, currency);
        }
        // Don't have enough Shields either
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(
                Localisation.TITLE_901,
                Localisation.BODY_901,
                Localisation.ACCEPT,
                delegate ()
                {
                    // Accepting the not-enough-shields dialog opens the shields shop menu.
                    HudController.Instance.OpenMenu(MenuType.ShieldsShop);
                }, delegate () { }, Dialogs.DialogId.Dialog_901);
        }
    }

    private void CheckEnoughShields(HeroDefinition hero, HeroesQuarryCurrency currency)
    {
        // The shields path has no exchange step: either the cost dialog or the offer of the
        // shields shop.
        if (Cache.Instance.User.Shields >= hero.ShieldsCost)
        {
            // #081 Recruitment dialog.
            Singleton<DefaultDialogManager>.Instance.ShowCostDialog(
                Singleton<Configuration>.Instance.Localization.GetText(CONFIRM_BUY_HERO_TITLE),
                Singleton<Configuration>.Instance.Localization.GetText(CONFIRM_BUY_HERO_BODY),
                hero.ShieldsCost,
                delegate ()
                {
                    Recruit(hero, currency);
                },
                delegate () { },
                Resource.Shields);
        }
        // Not Enough Shields
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(
                Localisation.TITLE_901,
                Localisation.BODY_901,
                Localisation.ACCEPT,
                delegate ()
                {
                    HudController.Instance.OpenMenu(MenuType.ShieldsShop);
                }, delegate () { }, Dialogs.DialogId.Dialog_901);
        }
    }

    private void Recruit(HeroDefinition hero, HeroesQuarryCurrency currency)
    {
        // OpenMenu's result is cast and must be a HeroFighterExchangeScrollMenu for the Init call
        // that follows.
        HeroFighterExchangeScrollMenu menu = HudController.Instance.OpenMenu(MenuType.HeroFighterExchangeScroll)
            as HeroFighterExchangeScrollMenu;

        menu.Init(hero, currency);
    }

    /* Subscriptions */

    private void Subscribe(List<HeroesScrollSlotController> slots)
    {
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].OnRecruit.AddListener(OnHeroRecruit);
        }
    }

    private void Unsubscribe(List<HeroesScrollSlotController> slots)
    {
        // The null check covers OnRemoval running before Init has ever built the slot list.
        if (slots != null)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].OnRecruit.RemoveListener(OnHeroRecruit);
            }
        }
    }
}
