/*
 * Fills a locked hero card with the hero's name, a torso picked by rank, the head sprite from the
 * hero asset bundle (hidden when it can't be found) and a localised line giving the required
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedPanelController : MonoBehaviour
{
    private static readonly string LEVEL_REQUIRED = "210.text.available.on.level.x";

    [HeaderAttribute("Visuals")]
    public FighterVisualData FighterVisuals;

    [HeaderAttribute("References")]
    public Text Name;
    public Image HeroHead;
    public Image HeroTorso;
    public Text LevelRequiredText;

    public void Setup(HeroDefinition hero, int levelRequired)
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

        // The required level goes into the localised text as its argument.
        LevelRequiredText.text = Configuration.Instance.Localization.GetText(LEVEL_REQUIRED, levelRequired.ToString());
    }
}
