using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// Shows a skill's icon and name for a moment when it comes into play.
	/// </summary>
	public class HighlightSkillController : MonoBehaviour
	{
		public CanvasGroup Panel;
		public Image Icon;
		public Text Name;
		public float FadeTime = 0.3f;
		public float DisplayTime = 1f;

		void Start()
		{
			Panel.alpha = 0;
		}

		public IEnumerator Show(SkillEffect skill)
		{
			Icon.overrideSprite = skill.TokenIcon;
			Name.text = Configuration.Instance.Localization.GetText(skill.NameID);

			Panel.AlphaTo(1, FadeTime);
			yield return new WaitForSeconds(FadeTime + DisplayTime);
			Panel.AlphaTo(0, FadeTime);
			yield return new WaitForSeconds(FadeTime);
		}
	}
}
