// Stand-in for the Unity engine: the base of UI graphics; it keeps its colour, nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform
		{
			get { return GetComponent<RectTransform>(); }
		}

		// The nearest canvas among the object and its parents.
		public Canvas canvas
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Canvas found = t.GetComponent<Canvas>();
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}
		}
	}
}
