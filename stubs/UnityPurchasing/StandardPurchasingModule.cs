// Stand-in for Unity IAP (billing): the store module; there is only the stand-in store.
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		private StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
