// Stand-in for the Unity engine: the base of UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return enabled && gameObject.activeInHierarchy;
		}
	}
}
