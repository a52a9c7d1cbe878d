/*
 * A service locator: a service is provided under a key with the factory that makes it, and made
 * on the first Get of that key; later Gets return the same one.
 */
using System;
using System.Collections.Generic;

namespace FootballImperivm
{
	public static class Locator
	{
		private static Dictionary<string, Func<object>> mFactories = new Dictionary<string, Func<object>>();
		private static Dictionary<string, object> mServices = new Dictionary<string, object>();

		/// <summary>
		/// Provides the service of that key, replacing the one provided before.
		/// </summary>
		public static void Provide<T>(string key, Func<T> factory)
		{
			mFactories[key] = () => factory();
			mServices.Remove(key);
		}

		public static T Get<T>(string key)
		{
			object service;
			if (!mServices.TryGetValue(key, out service))
			{
				service = mFactories[key]();
				mServices.Add(key, service);
			}
			return (T)service;
		}
	}
}
