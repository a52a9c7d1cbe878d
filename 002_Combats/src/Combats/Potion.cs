/*
 * Value type describing a potion placed at a field position; an empty id with PotionType.None is
 * what Team and GameManager use to mean no potion. Being a struct, each read returns a copy.
 */
namespace Combats
{
	public struct Potion
	{
		public string id;
		public PotionType type;
		public FieldPositions fieldPosition;
		public Potion(string id, PotionType type, FieldPositions fieldPosition)
		{
			this.id = id;
			this.type = type;
			this.fieldPosition = fieldPosition;
		}
	}
}
