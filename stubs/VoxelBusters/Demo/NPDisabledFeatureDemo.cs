// Stand-in for VoxelBusters Native Plugins: the base of the demos of a feature that is turned off.
using VoxelBusters.NativePlugins.DemoInternal;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NPDisabledFeatureDemo : DemoSubMenu
	{
	}
}
