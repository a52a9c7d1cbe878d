/*
 * One uses-permission entry of an Android manifest: the permission's name and the highest SDK
 * version it applies to, where -1 means none.
 */
using System;

namespace Valmemex.Util.AndroidManifest
{
	[Serializable]
	public class UsesPermission
	{
		public string Name;
		public int MaxSdkVersion;

		public UsesPermission(string name, int maxSdkVersion)
		{
			Name = name;
			MaxSdkVersion = maxSdkVersion;
		}
	}
}
