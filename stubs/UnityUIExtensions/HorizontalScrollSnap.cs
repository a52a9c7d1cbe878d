// Small working replacement of Unity UI Extensions' HorizontalScrollSnap: the pages are the
// children of the ScrollRect's content; it keeps the current page and lights the matching toggle
// under Pagination.
namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(ScrollRect))]
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public GameObject Pagination;

		private int mCurrentScreen;

		public int CurrentScreen()
		{
			return mCurrentScreen;
		}

		/// <summary>
		/// Counts the pages again (after the content changed); when toFirstScreen is set it goes back
		/// to the first page, else it stays on the current one.
		/// </summary>
		public void TryInitialize(bool toFirstScreen)
		{
			CenterOn(toFirstScreen ? 0 : mCurrentScreen);
		}

		public void CenterOn(int screen)
		{
			int screens = GetComponent<ScrollRect>().content.childCount;
			mCurrentScreen = Mathf.Clamp(screen, 0, Mathf.Max(0, screens - 1));

			if (Pagination != null)
			{
				Transform toggles = Pagination.transform;

				for (int i = 0; i < toggles.childCount; i++)
				{
					Toggle toggle = toggles.GetChild(i).GetComponent<Toggle>();

					if (toggle != null)
					{
						toggle.isOn = i == mCurrentScreen;
					}
				}
			}
		}
	}
}
