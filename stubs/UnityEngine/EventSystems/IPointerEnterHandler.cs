// Stand-in for the Unity engine: a UI object that answers the pointer coming over it.
namespace UnityEngine.EventSystems
{
	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}
}
