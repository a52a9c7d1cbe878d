/*
 * Declares the billing demo with no members beyond NPDisabledFeatureDemo.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class BillingDemo : NPDisabledFeatureDemo 
	{
		
	}
}
