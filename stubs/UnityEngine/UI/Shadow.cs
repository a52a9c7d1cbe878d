// Stand-in for the Unity engine: a drop shadow on a UI graphic (its colour only).
namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}
}
