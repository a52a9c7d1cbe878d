// Stand-in for the Unity engine: a Java object on the device. It stands in for the device: every call
// it gets is recorded in Calls (class name, method, arguments) and answered with a default.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		// Every call made on a Java class or object, in order; a test reads and clears it.
		public static readonly List<(string ClassName, string Method, object[] Args)> Calls = new List<(string ClassName, string Method, object[] Args)>();

		readonly string mClassName;

		public AndroidJavaObject(string className)
		{
			mClassName = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Calls.Add((mClassName, methodName, args));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Calls.Add((mClassName, methodName, args));
			return default(ReturnType);
		}

		// A static field: an object field gets a Java object of its own.
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			Calls.Add((mClassName, fieldName, new object[0]));
			if (typeof(FieldType) == typeof(AndroidJavaObject))
			{
				return (FieldType)(object)new AndroidJavaObject(mClassName + "." + fieldName);
			}
			return default(FieldType);
		}
	}
}
