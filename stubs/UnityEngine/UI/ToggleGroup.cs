// Stand-in for the Unity engine: keeps at most one of its toggles on.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff { get; set; }

		// The toggles of the scene that point at this group.
		private List<Toggle> Members()
		{
			List<Toggle> members = new List<Toggle>();
			foreach (Toggle toggle in FindObjectsOfType<Toggle>())
			{
				if (toggle.group == this)
				{
					members.Add(toggle);
				}
			}
			return members;
		}

		internal void NotifyToggleOn(Toggle on)
		{
			foreach (Toggle toggle in Members())
			{
				if (toggle != on)
				{
					toggle.ForceOff();
				}
			}
		}

		internal bool AnyOtherOn(Toggle except)
		{
			foreach (Toggle toggle in Members())
			{
				if (toggle != except && toggle.isOn)
				{
					return true;
				}
			}
			return false;
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return Members().FindAll(t => t.isOn);
		}

		public void SetAllTogglesOff()
		{
			foreach (Toggle toggle in Members())
			{
				toggle.ForceOff();
			}
		}
	}
}
