// Stand-in for the Unity engine: the player's saved settings, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

		public static bool HasKey(string key)
		{
			return sValues.ContainsKey(key);
		}

		public static void SetString(string key, string value)
		{
			sValues[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			return sValues.TryGetValue(key, out value) && value is string ? (string)value : string.Empty;
		}

		public static void SetInt(string key, int value)
		{
			sValues[key] = value;
		}

		public static int GetInt(string key)
		{
			object value;
			return sValues.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		internal static void Clear()
		{
			sValues.Clear();
		}
	}
}
