// Stand-in for the Unity engine: a UI text field that keeps its text. A host or test ends an edit by
// invoking onEndEdit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		private string mText = string.Empty;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

		public bool isFocused { get; private set; }

		public string text
		{
			get { return mText; }
			set { mText = value ?? string.Empty; }
		}

		public void Select()
		{
			isFocused = true;
		}
	}
}
