// Stand-in for the Unity engine: ray tests against the world bounds of the enabled colliders.
namespace UnityEngine
{
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity);
		}

		// The nearest enabled collider of an active object whose bounds the ray meets.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				float distance;
				if (collider.enabled && collider.bounds.IntersectRay(ray, out distance) && distance <= maxDistance
					&& (!found || distance < hitInfo.distance))
				{
					hitInfo.collider = collider;
					hitInfo.distance = distance;
					hitInfo.point = ray.GetPoint(distance);
					found = true;
				}
			}
			return found;
		}
	}
}
