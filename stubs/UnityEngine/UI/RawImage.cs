// Stand-in for the Unity engine: a UI image that shows a texture.
namespace UnityEngine.UI
{
	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}
}
