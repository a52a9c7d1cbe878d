// Stand-in for the Unity engine: a UI slider. Its value stays within minValue..maxValue (whole when
// wholeNumbers is set); every change raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float mMinValue;
		private float mMaxValue = 1f;
		private bool mWholeNumbers;
		private float mValue;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		/// <summary>
		/// Only stored here: unlike Unity, a change of value or range never moves this fill's
		/// anchors, since nothing is drawn.
		/// </summary>
		public RectTransform fillRect { get; set; }

		public float minValue
		{
			get { return mMinValue; }
			set
			{
				mMinValue = value;
				Set(mValue);
			}
		}

		public float maxValue
		{
			get { return mMaxValue; }
			set
			{
				mMaxValue = value;
				Set(mValue);
			}
		}

		public bool wholeNumbers
		{
			get { return mWholeNumbers; }
			set
			{
				mWholeNumbers = value;
				Set(mValue);
			}
		}

		public float value
		{
			get { return mValue; }
			set { Set(value); }
		}

		private void Set(float input)
		{
			float newValue = Mathf.Clamp(input, mMinValue, mMaxValue);
			if (mWholeNumbers)
			{
				newValue = Mathf.Round(newValue);
			}
			if (newValue == mValue)
			{
				return;
			}
			mValue = newValue;
			onValueChanged.Invoke(newValue);
		}
	}
}
