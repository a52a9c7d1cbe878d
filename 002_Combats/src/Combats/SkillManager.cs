/*
 * Runs dice-driven skills through the combat phases using the controller set by
 * SetCombatController, which must be called before any other method. The trigger passes walk a
 * role's skill order. For each skill that has dice in that role's container, they start the
 * skill's pass on every successful die at once and finish that skill before moving on. ApplyEffect
 * starts every effect attached to the role's fighters and to the role itself, then waits for all
 * of them. CleanUp drops every effect that is not persistent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Combats
{
	/// <summary>
	/// Dice skill manager.
	/// Resolve dice to skill effect and control the order of skill effect taken
	/// </summary>
	public class SkillManager : MonoBehaviour 
	{
		private CombatGUIController mCombatController = null;

		// Skill order in each role
		public List<SkillEffect> AttackSkillOrder = new List<SkillEffect>();
		public List<SkillEffect> DefenseSkillOrder = new List<SkillEffect>();

		public void SetCombatController(CombatGUIController combatController)
		{
			mCombatController = combatController;
		}

		public IEnumerator TriggerFirstPass(CombatRole role)
		{
			List<SkillEffect> skillList = (role == CombatRole.Attack? AttackSkillOrder: DefenseSkillOrder);
			DiceContainerController diceContainer = mCombatController.GetDiceContainer(role);
			
			// Each skill's pass is awaited in turn, so it finishes before the next skill in the
			// order starts.
			for(int count = 0; count < skillList.Count; count++)
			{
				SkillEffect skill = skillList[count];
				
				if(diceContainer.HasDice(skill))
				{
					yield return StartCoroutine(TriggerPass(skill, diceContainer, skill.FirstPass));
				}
			}
		}

		public IEnumerator TriggerFirstPass(SkillEffect skill)
		{
			DiceContainerController diceContainer = null;
			// The attack list is checked first, so a skill in both lists uses the attacker's dice;
			// a skill in neither list does nothing.
			if(AttackSkillOrder.Contains(skill))
			{
				diceContainer = mCombatController.GetDiceContainer(CombatRole.Attack);
			}
			else if(DefenseSkillOrder.Contains(skill))
			{
				diceContainer = mCombatController.GetDiceContainer(CombatRole.Defense);
			}

			if(diceContainer != null)
			{
				yield return StartCoroutine(TriggerPass(skill, diceContainer, skill.FirstPass));
			}
		}

		public IEnumerator TriggerSecondPass(CombatRole role)
		{
			List<SkillEffect> skillList = (role == CombatRole.Attack? AttackSkillOrder: DefenseSkillOrder);
			DiceContainerController diceContainer = mCombatController.GetDiceContainer(role);
			
			for(int count = 0; count < skillList.Count; count++)
			{
				SkillEffect skill = skillList[count];
				
				if(diceContainer.HasDice(skill))
				{
					// Same walk as the first pass, but runs each skill's SecondPass.
					yield return StartCoroutine(TriggerPass(skill, diceContainer, skill.SecondPass));
				}
			}
		}

		public IEnumerator ApplyEffect(CombatRole role)
		{
			// Fighter effects and role effects all start before the wait, so they run
			// concurrently.
			List<FighterController> fighterList = mCombatController.GetFighters(role);
			List<Coroutine<bool>> skillRoutines = new List<Coroutine<bool>>();

			for(int i = 0; i < fighterList.Count; i++)
			{
				FighterController fighter = fighterList[i];
				List<SkillEffect> skillEffects = fighter.GetEffects();

				for(int j = 0; j < skillEffects.Count; j++)
				{
					skillRoutines.Add(this.StartCoroutine<bool>(skillEffects[j].ApplyEffect(fighter, mCombatController)));
				}
			}

			List<SkillEffect> effects = mCombatController.GetEffects(role).ToList();
			for(int i = 0; i < effects.Count; i++)
			{
				// Role-level effects get null as the fighter.
				skillRoutines.Add(this.StartCoroutine<bool>(effects[i].ApplyEffect(null, mCombatController)));
			}

			yield return StartCoroutine(WaitForCoroutines(skillRoutines.ToArray()));
		}

		public void CleanUp()
		{
			List<FighterController> fighterList = new List<FighterController>();
			fighterList.AddRange(mCombatController.GetFighters(CombatRole.Attack));
			fighterList.AddRange(mCombatController.GetFighters(CombatRole.Defense));

			for(int i = 0; i < fighterList.Count; i++)
			{
				FighterController fighter = fighterList[i];
				List<SkillEffect> skillEffects = fighter.GetEffects();

				// Update skillEffect variable
				if(skillEffects.Count > 0)
				{
					// Fighters with no effects are left alone; for the rest, only persistent
					// effects are re-attached after clearing.
					List<SkillEffect> persistEffects = new List<SkillEffect>();
					for(int j = 0; j < skillEffects.Count; j++)
					{
						if(skillEffects[j].IsPersistent)
						{
							persistEffects.Add (skillEffects[j]);
						}
					}
					
					fighter.ClearEffects();
					fighter.AttachEffects(persistEffects);
				}
			}

			CleanUp(CombatRole.Attack);
			CleanUp(CombatRole.Defense);
		}

		private void CleanUp(CombatRole role)
		{
			List<SkillEffect> effects = mCombatController.GetEffects(role).ToList();

			// Update skillEffect variable
			if(effects.Count > 0)
			{
				List<SkillEffect> persistEffects = new List<SkillEffect>();
				for(int j = 0; j < effects.Count; j++)
				{
					if(effects[j].IsPersistent)
					{
						persistEffects.Add (effects[j]);
					}
				}
				
				// A role with no effects is left as it is.
				mCombatController.ClearEffects(role);
				mCombatController.AttachEffects(persistEffects, role);
			}
		}
		
		/// <summary>
		/// Calculate skill 
		/// </summary>
		/// <returns>The pass.</returns>
		/// <param name="skill">Skill.</param>
		/// <param name="diceContainer">Dice container.</param>
		private IEnumerator TriggerPass(SkillEffect skill, DiceContainerController diceContainer, SkillPass skillPass)
		{
			// Targets always come from the Defense side, whichever role's dice are used, in the
			// order the skill gives them.
			List<FighterController> targetFighters = mCombatController.GetFighters(CombatRole.Defense);
			
			List<FighterController> targets = skill.ReorderFighters(targetFighters);
			List<DieController3d> dice = diceContainer.GetSuccessfulDice(skill);

			// One pass routine per successful die, all started before any is awaited; no dice
			// gives an empty array and no wait.
			Coroutine<bool>[] skillRoutines = new Coroutine<bool>[dice.Count];
			
			for (int i = 0; i < dice.Count; i++)
			{
				skillRoutines[i] = this.StartCoroutine<bool>(skillPass( dice[i], targets, mCombatController));
			}

			yield return StartCoroutine(WaitForCoroutines(skillRoutines));
		}

		/// <summary>
		/// Waits for coroutines.
		/// </summary>
		/// <param name="coroutines">Coroutines.</param>
		private IEnumerator WaitForCoroutines(Coroutine<bool>[] coroutines)
		{
			// Polls every 0.1 seconds until every routine's Value reads true. Each scan stops at
			// the first false value: with three routines whose second is still false, it checks
			// two, waits, then rescans from the start.
			bool finished = false;
			while(!finished)
			{
				int index = 0;
				finished = true;

				while(finished && index < coroutines.Length)
				{
					finished = coroutines[index].Value;
					index ++;
				}

				// One or more coroutines still running - pause for a bit
				if(!finished)
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
	}
}
