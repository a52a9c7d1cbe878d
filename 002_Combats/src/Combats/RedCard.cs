using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Combats
{
	/// <summary>
	/// Sends off a defending hero for the rest of the combat: it throws no hero die any more.
	/// </summary>
	public class RedCard : SkillEffect
	{
		public override bool IsPersistent
		{
			get { return true; }
		}

		public override List<FighterController> ReorderFighters(List<FighterController> fighters)
		{
			return fighters.Where(x => x.Fighter.attributes.isHero && !x.disabled).ToList();
		}

		public override IEnumerator FirstPass(DieController3d die, List<FighterController> targets, CombatGUIController controller)
		{
			// The hero is taken before the first yield, so each die sends off a different one
			var target = targets.Find(x => !x.HasEffect(this));
			if (target != null)
			{
				target.AttachEffect(this);
				controller.StartCoroutine(controller.HighlightSkill.Show(this));
			}

			yield return controller.StartCoroutine(UseDie(die, CombatRole.Attack, controller));

			if (target != null)
			{
				PlayParticle(ParticleSystemManager.CombatParticles.HighlightSkillEffect, target.transform.position);
			}

			yield return true;
		}
	}
}
