using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// The skill each face of a die gives; a face that is not listed gives none (the die failed).
	/// </summary>
	public class DieSkillMapping : ScriptableObject
	{
		[System.Serializable]
		public class FaceSkill
		{
			public int face;
			public SkillEffect effect;
		}

		public List<FaceSkill> Mapping = new List<FaceSkill>();

		public SkillEffect GetSkill(int faceNumber)
		{
			FaceSkill faceSkill = Mapping.Find(x => x.face == faceNumber);
			return faceSkill != null ? faceSkill.effect : null;
		}
	}
}
