// Stand-in for the Unity engine: the log, written to the console's error stream.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		/// <summary>
		/// Context ignored, as in LogWarning; Unity's Console links the entry to it.
		/// </summary>
		public static void LogError(object message, Object context)
		{
			Write("Error", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning", message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write("Warning", string.Format(format, args));
		}

		static void Write(string level, object message)
		{
			Console.Error.WriteLine("[" + level + "] " + message);
		}
	}
}
