/*
 * Fills an already-purchased hero card with its name, a torso sprite picked by rank and the head
 * sprite from the hero asset bundle, hiding the head image when no sprite is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchasedPanelController : MonoBehaviour
{
    [HeaderAttribute("Visuals")]
    public FighterVisualData FighterVisuals;

    [HeaderAttribute("References")]
    public Text Name;
    public Image HeroHead;
    public Image HeroTorso;

    public void Setup(HeroDefinition hero)
    {
        Name.text = hero.Name;

        int index = FighterVisualData.RankToIndex(hero.Rank);
        HeroTorso.overrideSprite = FighterVisuals.HeroTorso[index];

        string headName = Configuration.Instance.HeroesBundle.GetHeadName(hero.ID);
        Sprite head = HeroesAssetBundleLoader.Instance.GetSprite(headName);

        if (head != null)
        {
            HeroHead.gameObject.SetActive(true);
            HeroHead.overrideSprite = head;
        }
        else
        {
            HeroHead.gameObject.SetActive(false);
        }
    }
}
