/*
 * One hero slot in the quarry scroll, showing the hero's medal and torso by rank, the head sprite,
 * the three stats and the price. It raises OnRecruit with the stored hero and currency, and
 * HeroesQuarryScrollMenu subscribes to that event. Init must run before Recruit, because it stores
 * the Hero and Currency that the event carries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable UnityEvent carrying the hero and the currency chosen for it, so listeners can also
/// be assigned in the inspector.
/// </summary>
[Serializable]
public class HeroesScrollSlotEvent : UnityEngine.Events.UnityEvent<HeroDefinition, HeroesQuarryCurrency> { }

public class HeroesScrollSlotController : MonoBehaviour
{
    public FighterVisualData FighterVisualData;

    public Sprite Gold;
    public Sprite Shield;

    [HeaderAttribute("References")]
    public Image Torso;
    public Image Head;
    public Image Medal;
    public Text Speed;
    public Text Attack;
    public Text Defense;
    public Image CurrencyIcon;
    public Text Price;
    public Button RecruitButton;

    [HeaderAttribute("Data")]
    public HeroesQuarryCurrency Currency;
    public HeroDefinition Hero;

    [HeaderAttribute("Events")]
    public HeroesScrollSlotEvent OnRecruit = new HeroesScrollSlotEvent();

    public void Init(HeroDefinition hero)
    {
        Hero = hero;
        // The currency comes from the hero definition itself, not from the caller.
        Currency = hero.Currency;
        UpdateVisuals(hero);
        UpdateAttributes(hero);
        UpdatePrice(hero);
    }

    public void Recruit()
    {
        if (OnRecruit != null)
            OnRecruit.Invoke(Hero, Currency);
    }

    private void UpdateVisuals(HeroDefinition hero)
    {
        int index = FighterVisualData.RankToIndex(hero.Rank);
        // The same rank index picks both the medal and the torso.
        Medal.overrideSprite = FighterVisualData.HeroMedal[index];
        Torso.overrideSprite = FighterVisualData.HeroTorso[index];

        string headName = Configuration.Instance.HeroesBundle.GetHeadName(hero.ID);
        // Unlike the card panels, the Head image is not hidden here when the lookup returns null.
        Head.overrideSprite = HeroesAssetBundleLoader.Instance.GetSprite(headName);
    }

    private void UpdateAttributes(HeroDefinition hero)
    {
        Speed.text = hero.Speed.ToString();
        Attack.text = hero.Attack.ToString();
        Defense.text = hero.Defense.ToString();
    }

    private void UpdatePrice(HeroDefinition hero)
    {
        // Any currency other than Shields shows the gold icon and the gold cost.
        CurrencyIcon.overrideSprite = Currency == HeroesQuarryCurrency.Shields ? Shield : Gold;
        Price.text = Currency == HeroesQuarryCurrency.Shields ? hero.ShieldsCost.ToString() : hero.GoldCost.ToString();
    }
}
