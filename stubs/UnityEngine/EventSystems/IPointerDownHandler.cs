// Stand-in for the Unity engine: a UI object that answers presses.
namespace UnityEngine.EventSystems
{
	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
