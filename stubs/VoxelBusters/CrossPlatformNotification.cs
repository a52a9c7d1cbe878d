// Stand-in for VoxelBusters Native Plugins: a notification, with the payload the game reads in
// UserInfo. The host or a test builds it.
using System.Collections;

namespace VoxelBusters.NativePlugins
{
	public class CrossPlatformNotification
	{
		public IDictionary UserInfo { get; set; }
	}
}
