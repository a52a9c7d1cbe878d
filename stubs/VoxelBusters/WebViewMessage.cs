// Stand-in for VoxelBusters Native Plugins: a page link of a registered URL scheme, read as a
// message: scheme://host?key=value&...
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public class WebViewMessage
	{
		private string mURL;

		public string Host { get; private set; }
		public Dictionary<string, string> Arguments { get; private set; }

		internal WebViewMessage(Uri url)
		{
			mURL = url.OriginalString;
			Host = url.Host;
			Arguments = new Dictionary<string, string>();

			foreach (string pair in url.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=', 2);
				Arguments[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
			}
		}

		public override string ToString()
		{
			return "WebViewMessage " + mURL;
		}
	}
}
