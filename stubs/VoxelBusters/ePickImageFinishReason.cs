// Stand-in for VoxelBusters Native Plugins: how an image pick ended.
namespace VoxelBusters.NativePlugins
{
	public enum ePickImageFinishReason
	{
		SELECTED,
		CANCELLED,
		FAILED
	}
}
