/*
 * Attaches itself to the defense side's effects only once, however many dice roll it. It starts
 * its highlight without waiting on it, turns the die into an attack token, then plays a particle
 * at the defender's avatar.
 */
using System.Collections;
using System.Collections.Generic;

namespace Combats
{
	/// <summary>
	/// Overwhelms the defending side: it rolls no defense dice in this attack.
	/// </summary>
	public class TotalDomination : SkillEffect
	{
		public override IEnumerator FirstPass(DieController3d die, List<FighterController> targets, CombatGUIController controller)
		{
			if (!controller.GetEffects(CombatRole.Defense).Contains(this))
			{
				controller.AttachEffect(this, CombatRole.Defense);
			}

			controller.StartCoroutine(controller.HighlightSkill.Show(this));
			yield return controller.StartCoroutine(UseDie(die, CombatRole.Attack, controller));
			PlayParticle(ParticleSystemManager.CombatParticles.ApplySkillToHud, controller.AvatarPosition(CombatRole.Defense));

			yield return true;
		}
	}
}
