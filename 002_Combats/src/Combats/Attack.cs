using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// Each die strikes one defending fighter, the weakest first, as long as the strikes it already takes
	/// leave it standing; with no such fighter the strike goes straight for goal. A strike that is not
	/// blocked hurts the fighter and scores a goal.
	/// </summary>
	public class Attack : SkillEffect
	{
		public static float HIT_TIME = 0.3f;

		public override List<FighterController> ReorderFighters(List<FighterController> fighters)
		{
			return fighters.Where(x => !x.disabled).OrderBy(x => x.Fighter.attributes.health).ToList();
		}

		public override IEnumerator FirstPass(DieController3d die, List<FighterController> targets, CombatGUIController controller)
		{
			// The target is taken before the first yield, so the dice of one pass share the targets out
			var target = targets.Find(x => x.Fighter.attributes.health > x.GetEffects(this).Count);
			if (target != null)
			{
				target.AttachEffect(this);
				controller.GetDiceContainer(CombatRole.Attack).AddAttackedFighter(target);
			}
			else
			{
				controller.AttachEffect(this, CombatRole.Defense);
			}

			yield return controller.StartCoroutine(UseDie(die, CombatRole.Attack, controller));

			if (target != null)
			{
				PlayParticle(ParticleSystemManager.CombatParticles.ApplySword, target.transform.position);
			}
			else
			{
				PlayParticle(ParticleSystemManager.CombatParticles.ApplySkillToHud, controller.AvatarPosition(CombatRole.Defense));
			}

			yield return true;
		}

		public override IEnumerator ApplyEffect(FighterController fighter, CombatGUIController controller)
		{
			if (fighter != null)
			{
				controller.HurtFighter(fighter);
				controller.AddGoals(fighter);
			}
			else
			{
				controller.AddGoals(CombatRole.Attack);
			}

			yield return new WaitForSeconds(HIT_TIME);
			yield return true;
		}
	}
}
