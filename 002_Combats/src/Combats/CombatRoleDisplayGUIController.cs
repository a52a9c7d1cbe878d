/*
 * Each side's icon is set to the attack or defense sprite, then the panel fades in or out. Show
 * and Hide wait out FadeTime, so a caller yielding on either resumes once that fade has run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// Shows which side attacks and which defends.
	/// </summary>
	public class CombatRoleDisplayGUIController : MonoBehaviour
	{
		public CanvasGroup Panel;
		public Image VisitorRole;
		public Image LocalRole;
		public Sprite AttackSprite;
		public Sprite DefenseSprite;
		public float FadeTime = 0.3f;

		void Start()
		{
			// Starts hidden, so the first Show fades in from nothing.
			Panel.alpha = 0;
		}

		public IEnumerator Show(CombatRole visitorRole, CombatRole localRole)
		{
			VisitorRole.overrideSprite = visitorRole == CombatRole.Attack ? AttackSprite : DefenseSprite;
			LocalRole.overrideSprite = localRole == CombatRole.Attack ? AttackSprite : DefenseSprite;

			Panel.AlphaTo(1, FadeTime);
			yield return new WaitForSeconds(FadeTime);
		}

		public IEnumerator Hide()
		{
			Panel.AlphaTo(0, FadeTime);
			yield return new WaitForSeconds(FadeTime);
		}
	}
}
