// Stand-in for Unity IAP (billing): hands out the store's platform extensions.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
}
