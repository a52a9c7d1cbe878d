// Stand-in for the Unity engine: conversions between screen points and UI rectangles.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// With no camera (an overlay canvas) world and screen points are the same.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		// Where the screen point's ray meets the rectangle's plane, in the rectangle's local space.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Ray ray = cam == null
				? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward)
				: cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.rotation * Vector3.back;
			float facing = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(facing) < 1e-6f)
			{
				localPoint = Vector2.zero;
				return false;
			}
			float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
			localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
			return true;
		}
	}
}
