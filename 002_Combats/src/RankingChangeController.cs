/*
 * The content of the league-change dialog: the shield and the level of the league the user has
 * reached. Its close button raises the HUD event that closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingChangeController : MonoBehaviour
{
	public RankingVisualData RankingVisuals;

	[Header("References")]
	public Image LeagueShield;
	public Text LeagueLevel;
	public Outline LevelShadow;
	public Button CloseButton;

	private void Awake()
	{
		CloseButton.onClick.AddListener(Close);
	}

	public void Setup(RankingClass rankingClass, int rankingLevel)
	{
		LeagueShield.sprite = RankingVisuals.GetSprite(rankingClass);

		// The champions' league has no levels.
		LeagueLevel.gameObject.SetActive(rankingClass != RankingClass.Champions);
		LeagueLevel.text = StringUtils.ArabicToRoman(rankingLevel);
		LeagueLevel.color = RankingVisuals.GetColor(rankingClass);
		LevelShadow.effectColor = RankingVisuals.GetShadow(rankingClass);
	}

	private void Close()
	{
		HudEventManager.TriggerEvent(UIEvents.HudEvents.UserClickOnChangeLeague);
	}
}
