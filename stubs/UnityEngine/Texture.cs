// Stand-in for the Unity engine: the base of textures.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}
}
