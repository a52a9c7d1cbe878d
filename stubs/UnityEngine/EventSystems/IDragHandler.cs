// Stand-in for the Unity engine: a UI object that answers when a drag moves over it.
namespace UnityEngine.EventSystems
{
	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}
}
