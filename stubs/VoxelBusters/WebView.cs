// Stand-in for VoxelBusters Native Plugins: the native web view. Nothing is fetched or drawn: it
// keeps the URL it loaded, its frame and whether it is shown, and raises its events. The host or
// a test follows a page link with OpenLink.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
	public class WebView : MonoBehaviour
	{
		public static event Action<WebView> DidStartLoadEvent;
		public static event Action<WebView> DidFinishLoadEvent;
		public static event Action<WebView, string> DidFailLoadWithErrorEvent;
		public static event Action<WebView, WebViewMessage> DidReceiveMessageEvent;

		private List<string> mURLSchemes = new List<string>();

		public bool AutoShowOnLoadFinish { get; set; }
		public Rect Frame { get; set; }
		public string URL { get; private set; }
		public bool IsShowing { get; private set; }

		public void AddNewURLSchemeName(string scheme)
		{
			mURLSchemes.Add(scheme);
		}

		public void Show()
		{
			IsShowing = true;
		}

		public void Hide()
		{
			IsShowing = false;
		}

		public void LoadRequest(string url)
		{
			URL = url;

			if (DidStartLoadEvent != null)
			{
				DidStartLoadEvent(this);
			}

			Uri uri;

			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				if (DidFailLoadWithErrorEvent != null)
				{
					DidFailLoadWithErrorEvent(this, "Invalid URL: " + url);
				}
				return;
			}

			if (AutoShowOnLoadFinish)
			{
				Show();
			}

			if (DidFinishLoadEvent != null)
			{
				DidFinishLoadEvent(this);
			}
		}

		/// <summary>
		/// Follows a link of the loaded page, as a tap on it would: a registered scheme comes back
		/// as a message, anything else is loaded.
		/// </summary>
		public void OpenLink(string url)
		{
			Uri uri = new Uri(url);

			if (mURLSchemes.Contains(uri.Scheme))
			{
				if (DidReceiveMessageEvent != null)
				{
					DidReceiveMessageEvent(this, new WebViewMessage(uri));
				}
			}
			else
			{
				LoadRequest(url);
			}
		}
	}
}
