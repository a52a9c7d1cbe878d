// Stand-in for the Unity engine: the shared random number source.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random mSource = new System.Random();

		public static float value { get { return (float)mSource.NextDouble(); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * 2f * MathF.PI;
				float radius = MathF.Sqrt(value);
				return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
			}
		}

		// The maximum is excluded; an empty range gives min.
		public static int Range(int min, int max)
		{
			return max > min ? mSource.Next(min, max) : min;
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
