// Stand-in for the Unity engine: an orthographic camera looking along its forward axis. Screen
// points are in pixels of the Screen, viewport points in 0..1; z is the distance along forward.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public float aspect
		{
			get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
		}

		// The first enabled camera of an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in Object.FindObjectsOfType<Camera>())
				{
					if (camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * aspect;
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
		}

		// A ray from the camera's plane along its forward axis.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
		}
	}
}
