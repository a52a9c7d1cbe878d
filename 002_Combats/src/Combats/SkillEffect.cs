using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// A skill that a die face gives. SkillManager runs the first pass, then the second pass, for each
	/// successful die of the skill, then ApplyEffect for each effect held by a fighter or a skill bar.
	/// Every pass and ApplyEffect ends by yielding true, which SkillManager waits for.
	/// </summary>
	public abstract class SkillEffect : ScriptableObject
	{
		public static float TOKEN_TIME = 0.5f;

		public Sprite TokenIcon;
		public string NameID;
		public string DescriptionID;

		/// <summary>
		/// Whether the effect stays from one attack to the next.
		/// </summary>
		public virtual bool IsPersistent
		{
			get { return false; }
		}

		/// <summary>
		/// The targets in the order the skill picks them; a new list.
		/// </summary>
		public virtual List<FighterController> ReorderFighters(List<FighterController> fighters)
		{
			return new List<FighterController>(fighters);
		}

		public abstract IEnumerator FirstPass(DieController3d die, List<FighterController> targets, CombatGUIController controller);

		public virtual IEnumerator SecondPass(DieController3d die, List<FighterController> targets, CombatGUIController controller)
		{
			yield return true;
		}

		public virtual IEnumerator ApplyEffect(FighterController fighter, CombatGUIController controller)
		{
			yield return true;
		}

		/// <summary>
		/// Uses up a die: it counts as burnt and turns into this skill's token.
		/// </summary>
		protected IEnumerator UseDie(DieController3d die, CombatRole role, CombatGUIController controller)
		{
			var container = controller.GetDiceContainer(role);
			container.BurnDie(die.transform);
			yield return controller.StartCoroutine(container.Convert3DDiceToSprite(die.gameObject, TokenIcon));
			yield return new WaitForSeconds(TOKEN_TIME);
		}

		protected void PlayParticle(ParticleSystemManager.CombatParticles type, Vector3 position)
		{
			var particle = Singleton<ParticleSystemManager>.Instance.GetSystem(type, position);
			if (particle)
			{
				particle.Play();
			}
		}
	}
}
