using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// A user's name and ranking shield in the lobby.
	/// </summary>
	public class PlayerInfoGUIController : MonoBehaviour
	{
		public RankingVisualData RankingVisuals;
		public Text Name;
		public Image RankShield;
		public Text RankLevel;

		public void Init(User user)
		{
			Name.text = user.name;
			RankShield.overrideSprite = RankingVisuals.GetSprite(user.rankingClass);
			RankLevel.text = StringUtils.ArabicToRoman(user.rankingLevel);
			RankLevel.color = RankingVisuals.GetColor(user.rankingClass);
		}
	}
}
