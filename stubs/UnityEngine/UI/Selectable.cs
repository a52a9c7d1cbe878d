// Stand-in for the Unity engine: the base of UI controls that can be interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}
}
