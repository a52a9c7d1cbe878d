using System.Collections;
using System.Collections.Generic;

namespace Combats
{
	/// <summary>
	/// One pass of a skill for one of its dice over the defending fighters; it ends by yielding true.
	/// </summary>
	public delegate IEnumerator SkillPass(DieController3d die, List<FighterController> targets, CombatGUIController controller);
}
