using UnityEngine;
using DiceMaster;

namespace Combats
{
	/// <summary>
	/// Skill mapping controller.
	/// Determine the skill triggers based on face number
	/// </summary>
	[RequireComponent(typeof(Dice))]
	public class SkillMappingController : MonoBehaviour
	{
		public DieSkillMapping Mapping;
		DiceMaster.Dice mDie;
		
		void Awake()
		{
			mDie = GetComponent<Dice>();
		}

		public SkillEffect GetResultEffect()
		{
			int number = mDie.GetShownNumber();
			return Mapping.GetSkill(number);
		}
	}
}
