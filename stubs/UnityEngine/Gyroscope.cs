// Stand-in for the Unity engine: the device's gyroscope, whose reading the host or a test sets.
namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 userAcceleration { get; set; }
	}
}
