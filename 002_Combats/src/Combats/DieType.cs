/*
 * Attack or defense die. RollD6 returns plain ints, not this type.
 */
namespace Combats
{
	public enum DieType
	{
		Attack, 
		Defense
	}
}
