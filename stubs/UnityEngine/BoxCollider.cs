// Stand-in for the Unity engine: a box collider.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get { return WorldBounds(new Bounds(center, size)); }
		}
	}
}
