/*
 * Field zones for fighters: defense, midfield and forward, plus reserves.
 */
namespace Combats
{
	public enum FieldPositions
	{
		Defense, 
		Midfield,
		Forward, 
		Reserves
	}
}
