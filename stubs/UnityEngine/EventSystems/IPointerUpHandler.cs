// Stand-in for the Unity engine: a UI object that answers releases.
namespace UnityEngine.EventSystems
{
	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
