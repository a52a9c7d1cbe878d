/*
 * Asset that holds the attack and defense skill lists, with lookups by exact skill type or by
 * role.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// Skill provider.
	/// Represents the item skill in game
	/// </summary>
	[CreateAssetMenu(fileName="SkillProvider", menuName="SkillProvider")]
	public class SkillProvider : ScriptableObject
	{
		public List<SkillEffect> AttackSkills;
		public List<SkillEffect> DefenseSkills;
		
		public T GetSkill<T>()
			where T:SkillEffect
		{
			// Matches the exact runtime type, not subclasses, and tries attack skills before
			// defense skills; returns null when neither list has one.
			T skill = (T)AttackSkills.Find(x => x.GetType() == typeof(T));
            
			if(skill == null)
			{
				skill = (T)DefenseSkills.Find(x => x.GetType() == typeof(T));
			}
			
			return skill;
		}

        public List<SkillEffect> GetSkills(CombatRole role)
        {
            List<SkillEffect> skill = new List<SkillEffect>();

            // Any role other than Attack gets the defense skills.
            if(role == CombatRole.Attack)
            {
                skill.AddRange(AttackSkills);
            }
            else
            {
                skill.AddRange(DefenseSkills);
            }

            return skill;
        }

        public List<SkillEffect> GetSkills()
        {
            // Returns a new list, so callers can change it without altering the asset's lists.
            List<SkillEffect> skill = new List<SkillEffect>(AttackSkills);
            skill.AddRange(DefenseSkills);
            
            return skill;
        }
    }
}
