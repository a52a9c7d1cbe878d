// Stand-in for the Unity engine: a UI scroll view that keeps its content and position; nothing
// scrolls by itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		// Serialized, so that a scene's scroll view always has its content.
		[SerializeField]
		private RectTransform mContent;
		private float mVerticalNormalizedPosition;

		public RectTransform content
		{
			get { return mContent; }
			set { mContent = value; }
		}
		public Vector2 velocity { get; set; }

		public float verticalNormalizedPosition
		{
			get { return mVerticalNormalizedPosition; }
			set { mVerticalNormalizedPosition = Mathf.Clamp01(value); }
		}
	}
}
