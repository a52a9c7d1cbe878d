/*
 * Shows one skill as an icon, an amount and a coloured label. Tapping it opens a dialog with the
 * skill's localised name, its icon and its description.
 */
using UnityEngine;
using UnityEngine.UI;
using Combats;

public class CardSkillSlotController : MonoBehaviour
{
    public Image SkillIcon;
    public Text SkillAmount;
    public Image LabelImage;
    public Button SkillButton;

    private SkillEffect mSkill;

    private void Awake()
    {
        // The click handler is wired once here, and Init can change the shown skill later without
        // rewiring it.
        SkillButton.onClick.AddListener(GetInfo);
    }

    public void Init(SkillEffect skill, int amount, Color labelColor)
    {
        mSkill = skill;
        SkillIcon.overrideSprite = skill.TokenIcon;
        LabelImage.color = labelColor;
        SkillAmount.text = amount.ToString();
    }

    public void GetInfo()
    {
        // Before Init runs, mSkill is null and a tap does nothing.
        if(mSkill != null)
        {
            Localisation localisation = Singleton<Configuration>.Instance.Localization;

            Singleton<DefaultDialogManager>.Instance.ShowIconAndTextDialog(
                localisation.GetText(mSkill.NameID),
                mSkill.TokenIcon,
                localisation.GetText(mSkill.DescriptionID),
                null,
                null);
        }
    }
}
