// Stand-in for the Unity engine: a material that keeps its colour and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();

		public Color color { get; set; } = Color.white;

		public void SetFloat(string propertyName, float value)
		{
			mFloats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float value;
			return mFloats.TryGetValue(propertyName, out value) ? value : 0f;
		}
	}
}
