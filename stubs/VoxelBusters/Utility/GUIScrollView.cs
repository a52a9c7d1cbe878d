// Stand-in for VoxelBusters Native Plugins (VoxelBusters.Utility): a scroll view of the demos' GUI,
// named by the address book demo.
namespace VoxelBusters.Utility
{
	public class GUIScrollView
	{
	}
}
