// Stand-in for the Unity engine: an axis-aligned box.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 mCenter;
		private Vector3 mExtents;

		public Bounds(Vector3 center, Vector3 size)
		{
			mCenter = center;
			mExtents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public Vector3 size
		{
			get { return mExtents * 2f; }
			set { mExtents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return mExtents; }
			set { mExtents = value; }
		}

		public Vector3 min { get { return mCenter - mExtents; } }
		public Vector3 max { get { return mCenter + mExtents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		// Slab test; distance is where the ray enters the box (0 when it starts inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 lo = min, hi = max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = axis == 0 ? ray.origin.x : (axis == 1 ? ray.origin.y : ray.origin.z);
				float d = axis == 0 ? ray.direction.x : (axis == 1 ? ray.direction.y : ray.direction.z);
				float l = axis == 0 ? lo.x : (axis == 1 ? lo.y : lo.z);
				float h = axis == 0 ? hi.x : (axis == 1 ? hi.y : hi.z);
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < l || o > h)
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (l - o) / d, t2 = (h - o) / d;
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (far < near || far < 0f)
			{
				distance = 0f;
				return false;
			}
			distance = Math.Max(near, 0f);
			return true;
		}
	}
}
