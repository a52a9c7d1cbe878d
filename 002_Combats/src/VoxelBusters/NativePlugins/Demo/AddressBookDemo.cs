/*
 * Declares the address book demo's state on NPDisabledFeatureDemo: column width, contacts and
 * their pictures, and a scroll view.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo 
	{
		// CACHE
		private float												m_eachColumnWidth;
		private AddressBookContact[]								m_contactsInfo;
		private Texture[]											m_contactPictures;
		
		// CONSTANTS
		private float												m_eachRowHeight					= 150f;
		/// <summary>
		/// Row height is 150 and at most 50 contacts are rendered.
		/// </summary>
		private int													m_maxContactsToRender			= 50;
		
		// CACHED OBSERVERS
		private	VoxelBusters.Utility.GUIScrollView								m_contactsScrollView			= null;
	}
}
