/*
 * A settings asset holds a target SDK number and two permission lists, dangerous and normal. Each
 * Add method appends an entry unless one with the same Name is already in that list.
 */
using System.Collections.Generic;
using Valmemex.Util.AndroidManifest;
using UnityEngine;

namespace AndroidPermissionGranter
{
	public class PermissionGranterSettings : ScriptableObject
	{
		public int targetSdkVersion = 23;
		public List<UsesPermission> dangerousUsesPermissions = new List<UsesPermission>();
		public List<UsesPermission> normalUsesPermissions = new List<UsesPermission>();

		static readonly string PACKAGE_NAME = "com.valmemex.permissiongranter";
		static readonly string ANDROID_PLUGINS_LIBRARY_PATH = "Assets/Plugins/Android/PermissionGranter";

		public void AddDangerousPermission(string permissionId)
		{
			AddPermission(permissionId, dangerousUsesPermissions);
		}

		public void AddNormalPermission(string permissionId)
		{
			AddPermission(permissionId, normalUsesPermissions);
		}

		void AddPermission(string permissionId, List<UsesPermission> list)
		{
			// Names are matched exactly, so adding twice leaves one entry. Each list is checked on
			// its own, so an id can still appear in both lists.
			if(list.Find(x => x.Name == permissionId) == null)
			{
				UsesPermission usesPermission = new UsesPermission(permissionId, -1);
				list.Add(usesPermission);
			}
		}

		[ContextMenu("GenerateManifest")]
		public void GenerateManifest()
		{
		}
	}
}
