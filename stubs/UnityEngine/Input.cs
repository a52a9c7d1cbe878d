// Stand-in for the Unity engine: input whose state the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<string> mKeysHeld = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static Gyroscope gyro { get; } = new Gyroscope();

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKey(string name)
		{
			return mKeysHeld.Contains(name);
		}

		public static void SetKey(string name, bool held)
		{
			if (held)
			{
				mKeysHeld.Add(name);
			}
			else
			{
				mKeysHeld.Remove(name);
			}
		}

		// No mouse on the device that this stand-in plays.
		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}
	}
}
