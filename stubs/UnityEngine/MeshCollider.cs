// Stand-in for the Unity engine: a collider shaped by a mesh (rays meet its bounds).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }

		public override Bounds bounds
		{
			get { return sharedMesh == null ? base.bounds : WorldBounds(sharedMesh.bounds); }
		}
	}
}
