// Stand-in for Unity IAP (billing): the kinds of product the game registers.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}
}
