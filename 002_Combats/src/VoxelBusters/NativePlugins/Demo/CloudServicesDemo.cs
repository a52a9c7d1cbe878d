/*
 * Declares the cloud services demo with no members beyond NPDisabledFeatureDemo.
 */
using UnityEngine;
using VoxelBusters.NativePlugins.DemoInternal;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class CloudServicesDemo : NPDisabledFeatureDemo 
	{

	}
}
