/*
 * Combat formations with no None value, so Defensive is zero, unlike the global Formation.
 */
namespace Combats
{
	public enum Formations
	{
		Defensive, 
		Neutral,
		Offensive
	}
}
