// Stand-in for the Unity engine: a UI check box. Turning it on turns the others of its group off;
// every change of isOn raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool mIsOn;
		private ToggleGroup mGroup;

		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return mGroup; }
			set
			{
				mGroup = value;
				if (mGroup != null && mIsOn)
				{
					mGroup.NotifyToggleOn(this);
				}
			}
		}

		public bool isOn
		{
			get { return mIsOn; }
			set
			{
				if (mIsOn == value)
				{
					return;
				}
				// The last one on in a group that may not be all off stays on.
				if (!value && mGroup != null && !mGroup.allowSwitchOff && !mGroup.AnyOtherOn(this))
				{
					return;
				}
				mIsOn = value;
				if (value && mGroup != null)
				{
					mGroup.NotifyToggleOn(this);
				}
				onValueChanged.Invoke(value);
			}
		}

		// Used by the group: turns off even the last one on.
		internal void ForceOff()
		{
			if (mIsOn)
			{
				mIsOn = false;
				onValueChanged.Invoke(false);
			}
		}
	}
}
