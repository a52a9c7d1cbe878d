// Stand-in for the Unity engine: an outline on a UI graphic.
namespace UnityEngine.UI
{
	public class Outline : Shadow
	{
	}
}
