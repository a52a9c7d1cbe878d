// Stand-in for the Unity engine: a material that keeps its colour; the float properties that the game
// sets are not drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;

		public void SetFloat(string propertyName, float value)
		{
		}
	}
}
