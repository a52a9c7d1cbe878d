// Stand-in for the Unity engine: the UI event system. There is no UI raycasting: no pointer is ever
// over a UI object.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static EventSystem mCurrent;

		// The one set last, else the scene's.
		public static EventSystem current
		{
			get
			{
				if (mCurrent == null)
				{
					mCurrent = FindObjectOfType<EventSystem>();
				}
				return mCurrent;
			}
			set { mCurrent = value; }
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}
}
