// Stand-in for the Unity engine: a UI object that answers clicks.
namespace UnityEngine.EventSystems
{
	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
