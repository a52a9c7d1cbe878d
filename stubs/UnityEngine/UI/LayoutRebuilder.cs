// Stand-in for the Unity engine: layout is not computed, so a rebuild has nothing to do.
namespace UnityEngine.UI
{
	public static class LayoutRebuilder
	{
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
		}
	}
}
