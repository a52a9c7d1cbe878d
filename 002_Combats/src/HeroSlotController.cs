/*
 * Displays one recruitable hero and reports taps on it. Init stores the hero and fills the medal
 * and torso sprites from its rank, the head sprite from the heroes asset bundle by the hero's ID,
 * and the name and stats. It then hands the hero to FighterHealth. A pointer click, or a direct
 * call to OnSelected, raises OnHeroSelected with the stored hero, which HeroesQuarryMenu listens
 * to.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class HeroSlotEvent : UnityEngine.Events.UnityEvent<HeroDefinition> { }

public class HeroSlotController : MonoBehaviour, IPointerClickHandler
{
    public FighterVisualData FighterVisualData;

    [Header("References")]
    public FighterHealth FighterHealth;
    public Image Medal;
    public Image AvatarHead;
    public Image AvatarTorso;
    public Text Name;
    public Text Speed;
    public Text Attack;
    public Text Defense;

    public HeroDefinition Hero;

    public HeroSlotEvent OnHeroSelected             = new HeroSlotEvent();

    //----------------------------------------------------------------------
    public void Init(HeroDefinition hero)
    {
        Hero = hero;
        UpdateVisuals(Hero);
        FighterHealth.Init(Hero);        
    }

    //----------------------------------------------------------------------
    public void OnSelected()
    {
        if(OnHeroSelected != null)
        {
            OnHeroSelected.Invoke(Hero);
        }
    }

    //----------------------------------------------------------------------
    private void UpdateVisuals(HeroDefinition hero)
    {
        // The same rank index selects from HeroMedal and HeroTorso, so both arrays must follow the
        // same rank order.
        int index = FighterVisualData.RankToIndex(hero.Rank);
        Medal.overrideSprite = FighterVisualData.HeroMedal[index];
        AvatarTorso.overrideSprite = FighterVisualData.HeroTorso[index];
        // The head is looked up by a name from the heroes bundle configuration, independently of
        // the rank-based sprites.
        string headName = Singleton<Configuration>.Instance.HeroesBundle.GetHeadName(hero.ID);
        AvatarHead.overrideSprite = Singleton<HeroesAssetBundleLoader>.Instance.GetSprite(headName);
        Name.text = hero.Name;        
        Speed.text = hero.Speed.ToString();
        Attack.text = hero.Attack.ToString();
        Defense.text = hero.Defense.ToString();
    }

    //----------------------------------------------------------------------
    private void UpdateAttributes(HeroDefinition hero)
    {        
        Speed.text = hero.Speed.ToString();
        Attack.text = hero.Attack.ToString();
        Defense.text = hero.Defense.ToString();
    }

    //----------------------------------------------------------------------
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks go through OnSelected, so UI wiring and pointer clicks raise the same event.
        OnSelected();
    }
}
