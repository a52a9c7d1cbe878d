// Stand-in for the Unity engine: the data sent with a UI event.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}
}
