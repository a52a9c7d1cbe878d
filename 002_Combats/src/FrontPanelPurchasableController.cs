/*
 * Fills the front face of a purchasable hero card: name, a torso sprite picked by rank, a head
 * sprite from the hero asset bundle, the price and currency icon, the three stats and the die
 * image. Unlike the back panel, it has no purchased state, so the price is always written. The
 * head and die images are hidden when their sprite can't be found. The die ID comes from the
 * training-cost configuration, and the die is looked up in DiceProvider.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrontPanelPurchasableController : MonoBehaviour
{
    [HeaderAttribute("Visuals")]
    public FighterVisualData FighterVisuals;
    public Combats.DiceProvider DiceProvider;
    public Sprite GoldSprite;
    public Sprite ShieldsSprite;

    [HeaderAttribute("References")]
    public Text Name;
    public Text SpeedLabel;
    public Text AttackLabel;
    public Text DefenseLabel;
    public Text Price;
    public Image Currency;
    public Image HeroHead;
    public Image HeroTorso;
    public Image Die;

    public void Setup(HeroDefinition hero, HeroesQuarryCurrency currency)
    {
        Name.text = hero.Name;

        // The rank becomes an index into the FighterVisuals torso array.
        int index = FighterVisualData.RankToIndex(hero.Rank);
        HeroTorso.overrideSprite = FighterVisuals.HeroTorso[index];

        string headName = Configuration.Instance.HeroesBundle.GetHeadName(hero.ID);
        Sprite head = HeroesAssetBundleLoader.Instance.GetSprite(headName);

        // A head sprite missing from the bundle hides the head image instead of showing an empty
        // image.
        if (head != null)
        {
            HeroHead.gameObject.SetActive(true);
            HeroHead.overrideSprite = head;
        }
        else
        {
            HeroHead.gameObject.SetActive(false);
        }

        // Any currency other than Gold shows the shields cost and icon.
        Price.text = currency == HeroesQuarryCurrency.Gold ? hero.GoldCost.ToString() : hero.ShieldsCost.ToString();
        Currency.overrideSprite = currency == HeroesQuarryCurrency.Gold ? GoldSprite : ShieldsSprite;

        SpeedLabel.text = hero.Speed.ToString();
        AttackLabel.text = hero.Attack.ToString();
        DefenseLabel.text = hero.Defense.ToString();

        string dieID = Configuration.Instance.HeroesTrainingCost.GetDieID(hero.ID);

        Sprite dieSprite = null;
        // The die image is hidden when there is no die ID, no die is found, or the die has no
        // sprite.
        if (!string.IsNullOrEmpty(dieID))
        {
            Combats.DieController3d die = DiceProvider.GetDie(dieID);

            if(die != null)
                dieSprite = die.Sprite;
        }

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
}
