/*
 * Potion kinds, with None set explicitly to 0 and Type1 through Type5 following as 1 to 5.
 */
namespace Combats
{
	public enum PotionType
	{
		None = 0, 
		Type1, 
		Type2, 
		Type3, 
		Type4, 
		Type5
	}
}
