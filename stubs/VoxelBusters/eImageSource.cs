// Stand-in for VoxelBusters Native Plugins: where the picker may take an image from.
namespace VoxelBusters.NativePlugins
{
	public enum eImageSource
	{
		ALBUM,
		CAMERA,
		BOTH
	}
}
