/*
 * Fills the back face of a hero card: name, stats, price in the given currency, a halo and label
 * colour that depend on whether the hero is already purchased, and the hero's die with per-skill
 * counts. Setup drives the whole fill and passes one colour to both FillDieInfo and
 * ColorizeLabels, so the skill-slot labels and the row labels always match. FillDieInfo finds the
 * die through the training-cost configuration and DiceProvider, then reads the die's skill
 * mapping. Purchase only forwards to OnPurchase listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Combats;

public class BackPanelPurchasableController : MonoBehaviour
{
    [HeaderAttribute("Visuals")]
    public DiceProvider DiceProvider;
    public SkillProvider SkillProvider;
    public Sprite GoldSprite;
    public Sprite ShieldsSprite;
    public Sprite HaloPurchasable;
    public Sprite HaloUnavailable;
    public Color PurchasableLabelColor;
    public Color UnavailableLabelColor;

    [HeaderAttribute("References")]
    public Text Name;
    public Text SpeedLabel;
    public Text AttackLabel;
    public Text DefenseLabel;
    public Text Price;
    public Image Currency;
    public Image Die;
    public Image Halo;
    public Button PurchaseButton;
    public RectTransform PurchasedContainer;
    public CardSkillSlotController[] SkillSlots;
    public Image[] Labels;

    public UnityEngine.Events.UnityEvent OnPurchase = new UnityEngine.Events.UnityEvent();

    public void Setup(HeroDefinition hero, HeroesQuarryCurrency currency, bool purchased)
    {
        Name.text = hero.Name;

        // The unavailable halo is the default. Price and Currency are written only for unpurchased
        // heroes, so a purchased card keeps whatever those two showed before.
        Sprite halo = HaloUnavailable;

        if (!purchased)
        {
            Price.text = currency == HeroesQuarryCurrency.Gold ? 
                hero.GoldCost.ToString() :
                hero.ShieldsCost.ToString();

            Currency.overrideSprite = currency == HeroesQuarryCurrency.Gold ?
                GoldSprite :
                ShieldsSprite;

            halo = HaloPurchasable;
        }

        Halo.overrideSprite = halo;
        SpeedLabel.text = hero.Speed.ToString();
        AttackLabel.text = hero.Attack.ToString();
        DefenseLabel.text = hero.Defense.ToString();
        
        // A purchased hero gets the unavailable colour and an unpurchased one the purchasable
        // colour.
        Color labelsColor = purchased ? UnavailableLabelColor : PurchasableLabelColor;

        FillDieInfo(hero.ID, labelsColor);
        ColorizeLabels(labelsColor);

        // The purchase button and the purchased container are always in opposite states.
        PurchaseButton.gameObject.SetActive(!purchased);
        PurchasedContainer.gameObject.SetActive(purchased);
    }

    public void FillDieInfo(string heroID, Color labelsColor)
    {
        string dieID = Singleton<Configuration>.Instance.HeroesTrainingCost.GetDieID(heroID);

        Sprite dieSprite = null;
        // An empty or null die ID skips the lookup, and the die image is hidden below.
        if (!string.IsNullOrEmpty(dieID))
        {
            DieController3d die = DiceProvider.GetDie(dieID);

            if (die != null)
            {
                dieSprite = die.Sprite;

                SkillMappingController mapping = die.GetComponent<SkillMappingController>();

                // Without a SkillMappingController the skill slots are left as they were, but the
                // die sprite is still shown.
                if (mapping != null)
                {
                    List<SkillEffect> skills = SkillProvider.GetSkills(die.Role);
                    // Attack and Defense are kept out of the slots. List.Remove drops only the
                    // first equal entry and does nothing if the skill is absent.
                    skills.Remove(SkillProvider.GetSkill<Attack>());
                    skills.Remove(SkillProvider.GetSkill<Defense>());

                    // Fills as many slots as both lists allow. For example, 5 skills and 3 slots
                    // fill slots 0 to 2; slots past the skill count keep their earlier contents.
                    int limit = Mathf.Min(skills.Count, SkillSlots.Length);

                    for (int i = 0; i < limit; i++)
                    {
                        SkillEffect skill = skills[i];
                        // The amount is the number of entries in the die's mapping list whose
                        // effect is this skill, so three matching entries show 3.
                        SkillSlots[i].Init(skill,
                            mapping.Mapping.Mapping.FindAll(x => x.effect == skill).Count,
                            labelsColor);
                    }
                }
            }
        }

        // The die image is hidden when there is no die ID, no die is found, or the die has no
        // sprite.
        if (dieSprite != null)
        {
            Die.gameObject.SetActive(true);
            Die.overrideSprite = dieSprite;
        }
        else
        {
            Die.gameObject.SetActive(false);
        }
    }

    public void ColorizeLabels(Color color)
    {
        for (int i = 0; i < Labels.Length; i++)
        {
            Labels[i].color = color;
        }
    }

    public void Purchase()
    {
        if (OnPurchase != null)
            OnPurchase.Invoke();
    }
}
