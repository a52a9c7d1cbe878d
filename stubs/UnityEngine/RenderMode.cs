// Stand-in for the Unity engine: how a canvas is placed.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}
}
