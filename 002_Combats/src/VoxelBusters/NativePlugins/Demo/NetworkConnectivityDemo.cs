/*
 * Declares the network connectivity demo with no members beyond NPDisabledFeatureDemo.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NetworkConnectivityDemo : NPDisabledFeatureDemo 
	{
		
	}
}
