// Stand-in for the Unity engine: a UI object that answers the pointer leaving it.
namespace UnityEngine.EventSystems
{
	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}
