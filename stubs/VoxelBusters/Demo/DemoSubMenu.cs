// Stand-in for VoxelBusters Native Plugins: the base of the demo menus; it gives the namespace
// DemoInternal that the cloud services demo imports.
using UnityEngine;

namespace VoxelBusters.NativePlugins.DemoInternal
{
	public class DemoSubMenu : MonoBehaviour
	{
	}
}
