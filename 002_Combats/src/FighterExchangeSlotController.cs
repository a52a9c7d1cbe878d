/*
 * Fills one sellable-fighter slot from a Fighter and reports a sale outward. Init stores the
 * fighter, then derives the medal and avatar sprites from its rank, the three stat texts, and the
 * price from the configuration's SellFighters table. Sell only raises OnSell with the stored
 * fighter, leaving the exchange itself to whoever listens.
 */
using UnityEngine;
using UnityEngine.UI;

public class FighterExchangeSlotController : MonoBehaviour
{
    public FighterVisualData FighterVisualData;

    [Header("References")]
    public Image Avatar;
    public Image Medal;
    public Text  Speed;
    public Text  Attack;
    public Text  Defense;
    public Image CurrencyIcon;
    public Text  Price;
    public Button SellButton;

    [Header("Data")]
    public HeroesQuarryCurrency Currency;
    public Fighter Fighter;

    public FighterEvent OnSell              = new FighterEvent();

    //----------------------------------------------------------------------
    public void Init(Fighter fighter)
    {
        // Fighter must be set before Sell is called, because Sell passes this field rather than
        // taking a parameter.
        Fighter = fighter;
        UpdateVisuals(Fighter);
        UpdateAttributes(Fighter);
        UpdatePrice(Fighter);
    }

    //----------------------------------------------------------------------
    public void Sell()
    {
        if(OnSell != null)
        {
            OnSell.Invoke(Fighter);
        }
    }

    //----------------------------------------------------------------------
    private void UpdateVisuals(Fighter fighter)
    {
        // One rank-derived index selects from both the Medal and Avatar arrays, so the two arrays
        // must follow the same rank order.
        int index = FighterVisualData.RankToIndex(fighter.Rank);
        Medal.overrideSprite = FighterVisualData.Medal[index];
        Avatar.overrideSprite = FighterVisualData.Avatar[index];
    }

    //----------------------------------------------------------------------
    private void UpdateAttributes(Fighter fighter)
    {
        Speed.text = fighter.Speed.ToString();
        Attack.text = fighter.Attack.ToString();
        Defense.text = fighter.Defense.ToString();
    }

    //----------------------------------------------------------------------
    private void UpdatePrice(Fighter fighter)
    {
        // The price depends only on the fighter's rank; the Currency field plays no part here.
        Price.text = Singleton<Configuration>.Instance.SellFighters.GetPrice(fighter.Rank).ToString();
    }
}
