using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Combats
{
	/// <summary>
	/// Each die blocks one strike: on the weakest struck fighter first, else one aimed straight for goal.
	/// </summary>
	public class Defense : SkillEffect
	{
		public override List<FighterController> ReorderFighters(List<FighterController> fighters)
		{
			return fighters.OrderBy(x => x.Fighter.attributes.health).ToList();
		}

		public override IEnumerator FirstPass(DieController3d die, List<FighterController> targets, CombatGUIController controller)
		{
			// The strike is taken before the first yield, so each die blocks a different one
			FighterController target = null;
			SkillEffect strike = null;
			foreach (var fighter in targets)
			{
				strike = fighter.GetEffects().Find(x => x is Attack);
				if (strike != null)
				{
					target = fighter;
					target.RemoveEffect(strike);
					break;
				}
			}
			if (target == null)
			{
				strike = controller.GetEffects(CombatRole.Defense).FirstOrDefault(x => x is Attack);
				if (strike != null)
				{
					controller.RemoveEffect(strike, CombatRole.Defense);
				}
			}

			yield return controller.StartCoroutine(UseDie(die, CombatRole.Defense, controller));

			if (target != null)
			{
				PlayParticle(ParticleSystemManager.CombatParticles.ApplyShield, target.transform.position);
			}

			yield return true;
		}
	}
}
