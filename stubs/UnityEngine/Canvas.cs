// Stand-in for the Unity engine: a UI canvas; nothing is drawn, the state is kept.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }

		public static void ForceUpdateCanvases()
		{
		}
	}
}
