using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// The roll button, dressed for the player's role.
	/// </summary>
	public class RollButtonGUIController : MonoBehaviour
	{
		public Image Icon;
		public Sprite AttackSprite;
		public Sprite DefenseSprite;

		public void Setup(CombatRole playerRole)
		{
			Icon.overrideSprite = playerRole == CombatRole.Attack ? AttackSprite : DefenseSprite;
		}
	}
}
