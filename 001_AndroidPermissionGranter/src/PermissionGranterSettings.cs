/*
 * A settings asset holds a target SDK number and two permission lists, dangerous and normal. Each
 * Add method appends an entry unless one with the same Name is already in that list.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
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
		static readonly string ANDROID_NAMESPACE = "http://schemas.android.com/apk/res/android";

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
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
			XmlElement manifest = document.CreateElement("manifest");
			manifest.SetAttribute("xmlns:android", ANDROID_NAMESPACE);
			manifest.SetAttribute("package", PACKAGE_NAME);
			document.AppendChild(manifest);

			XmlElement usesSdk = document.CreateElement("uses-sdk");
			usesSdk.SetAttribute("targetSdkVersion", ANDROID_NAMESPACE, targetSdkVersion.ToString());
			manifest.AppendChild(usesSdk);

			foreach (UsesPermission permission in dangerousUsesPermissions)
			{
				manifest.AppendChild(CreateUsesPermission(document, permission));
			}
			foreach (UsesPermission permission in normalUsesPermissions)
			{
				manifest.AppendChild(CreateUsesPermission(document, permission));
			}

			Directory.CreateDirectory(ANDROID_PLUGINS_LIBRARY_PATH);
			document.Save(Path.Combine(ANDROID_PLUGINS_LIBRARY_PATH, "AndroidManifest.xml"));
		}

		XmlElement CreateUsesPermission(XmlDocument document, UsesPermission permission)
		{
			XmlElement element = document.CreateElement("uses-permission");
			element.SetAttribute("name", ANDROID_NAMESPACE, permission.Name);
			// -1 means the permission applies to every SDK version.
			if (permission.MaxSdkVersion != -1)
			{
				element.SetAttribute("maxSdkVersion", ANDROID_NAMESPACE, permission.MaxSdkVersion.ToString());
			}
			return element;
		}
	}
}
