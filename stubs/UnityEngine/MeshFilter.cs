// Stand-in for the Unity engine: holds the mesh of an object.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh
		{
			get { return mesh; }
			set { mesh = value; }
		}
	}
}
