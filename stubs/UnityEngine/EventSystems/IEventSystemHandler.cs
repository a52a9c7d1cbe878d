// Stand-in for the Unity engine: the base of the UI event handler interfaces.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}
}
