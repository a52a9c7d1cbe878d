/*
 * Combat sides: attacking or defending.
 */
namespace Combats
{
	public enum CombatRole
	{
		Attack, 
		Defense
	}
}
