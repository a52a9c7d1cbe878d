using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// Shows the potion a side brings to the section that plays.
	/// </summary>
	public class PotionGUIController : MonoBehaviour
	{
		public Image PotionIcon;
		public Sprite[] PotionSprites;		// By PotionType
		public Sprite MysteriousPotion;

		public void ShowPotion(Potion potion)
		{
			if (potion.type == PotionType.None)
			{
				PotionIcon.gameObject.SetActive(false);
			}
			else
			{
				PotionIcon.overrideSprite = PotionSprites[(int)potion.type];
				PotionIcon.gameObject.SetActive(true);
			}
		}

		public void ShowMysteriousPotion()
		{
			PotionIcon.overrideSprite = MysteriousPotion;
			PotionIcon.gameObject.SetActive(true);
		}
	}
}
