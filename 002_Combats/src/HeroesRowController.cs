/*
 * A row of heroes sold for one currency, with two states. When locked, it shows the requirement
 * banner, the lock icon and the upgrade text, and hides the price info. When unlocked, it shows
 * the price info with the currency icon and spawns one pooled hero slot per hero into the
 * container. The string Init switches to the locked state; the list Init unlocks the row, stores
 * the currency, recycles the previous slots and spawns new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroesRowController : MonoBehaviour
{
    [HeaderAttribute("Prefabs")]
    public HeroSlotController HeroSlotPrefab;
    public Sprite goldSprite;
    public Sprite shieldsSprite;

    [HeaderAttribute("Requirement")]
    public RectTransform RequirementBanner;
    public Text RequirementText;
    public Text UpgradeToUnlockText;

    [HeaderAttribute("PriceInfo")]
    public RectTransform PriceInfoContainer;
    public Image CurrencyIcon;
    public RectTransform LockIcon;

    [HeaderAttribute("Scroll")]
    public RectTransform HeroesContainer;

    private List<HeroSlotController> mAvailableHeroes;
    private HeroesQuarryCurrency mCurrency;

    /* Properties */
    
    public HeroesQuarryCurrency Currency { get { return mCurrency; } }

    /* Methods */

    public void Init(string requirementText)
    {
        // RequirementText and RequirementBanner may be left unassigned, but the other lock visuals
        // are required.
        if (RequirementText != null)
            RequirementText.text = requirementText;

        SetLocked(true);
    }

    public void Init(List<HeroDefinition> heroes, HeroesQuarryCurrency currency)
    {
        SetLocked(false);
        SetCurrency(currency);
        RecycleHeroSlots();
        AddSlots(HeroesContainer, heroes);
    }

    private void SetCurrency(HeroesQuarryCurrency currency)
    {
        mCurrency = currency;
        // Any currency other than Gold uses the shields sprite.
        CurrencyIcon.sprite = currency == HeroesQuarryCurrency.Gold ? goldSprite : shieldsSprite;
    }

    private void SetLocked(bool locked)
    {
        if (RequirementBanner != null)
            RequirementBanner.gameObject.SetActive(locked);

        LockIcon.gameObject.SetActive(locked);
        UpgradeToUnlockText.gameObject.SetActive(locked);
        PriceInfoContainer.gameObject.SetActive(!locked);
    }

    /// <summary>
    /// The old list is not cleared here. AddSlots must run right after, because it replaces the
    /// list with the new slots.
    /// </summary>
    private void RecycleHeroSlots()
    {
        if (mAvailableHeroes != null)
        {
            for (int i = 0; i < mAvailableHeroes.Count; i++)
            {
                mAvailableHeroes[i].Recycle();
            }
        }
    }

    private void AddSlots(RectTransform container, List<HeroDefinition> heroes)
    {
        mAvailableHeroes = new List<HeroSlotController>();

        for (int i = 0; i < heroes.Count; i++)
        {
            HeroSlotController slot = HeroSlotPrefab.Spawn(container);
            // The scale is forced to one after spawning under the container, so the slot keeps its
            // prefab size.
            slot.transform.localScale = Vector3.one;
            slot.Init(heroes[i]);
            mAvailableHeroes.Add(slot);
        }
    }
}
