// Stand-in for the Unity engine: a mesh renderer (its state only).
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
