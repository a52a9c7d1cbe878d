// Stand-in for VoxelBusters Native Plugins: the device's native UI. Nothing is drawn, so a popover
// has nowhere to point.
namespace VoxelBusters.NativePlugins
{
	public class UI
	{
		public void SetPopoverPointAtLastTouchPosition()
		{
		}
	}
}
