// Stand-in for the Unity engine: 3D text that keeps its text and colour.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
	}
}
