// Stand-in for the Unity engine: an asset bundle. The stand-in reads no bundle format, so it holds
// no assets.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public T[] LoadAllAssets<T>() where T : Object
		{
			return new T[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}
}
