// Stand-in for the Unity engine: a UI object that answers when a drag begins on it.
namespace UnityEngine.EventSystems
{
	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}
}
