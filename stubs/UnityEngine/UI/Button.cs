// Stand-in for the Unity engine: a UI button. A click (OnPointerClick) raises onClick when the button
// is active and interactable; a host or test may also invoke onClick directly.
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}
}
