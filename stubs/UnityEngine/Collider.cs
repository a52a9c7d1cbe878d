// Stand-in for the Unity engine: the base of 3D colliders. There are no collisions; a collider only
// answers rays with its world bounds.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// The world-space box around a local box, through the object's transform.
		protected Bounds WorldBounds(Bounds local)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 hi = new Vector3(float.MinValue, float.MinValue, float.MinValue);
			Vector3 min = local.min, max = local.max;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
				Vector3 w = transform.TransformPoint(corner);
				lo = new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z));
				hi = new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z));
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}
}
