// Stand-in for the Unity engine: a UI object that answers when a drag ends on it.
namespace UnityEngine.EventSystems
{
	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
