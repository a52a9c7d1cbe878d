// Stand-in for the Unity engine: a web request over HttpClient. It runs in the background; a
// coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient mClient = new HttpClient();

		private volatile bool mDone;
		private byte[] mBytes = new byte[0];
		private string mError;
		private Dictionary<string, string> mResponseHeaders = new Dictionary<string, string>();
		private Texture2D mTexture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		// With post data the request is a POST, else a GET.
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(header.Key);
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			if (postData != null && !request.Content.Headers.Contains("Content-Type"))
			{
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			Task.Run(() => Send(request));
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await mClient.SendAsync(request))
				{
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
					{
						headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
					{
						headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					mResponseHeaders = headers;
					mBytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				mError = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				request.Dispose();
				mDone = true;
			}
		}

		public bool isDone
		{
			get { return mDone; }
		}

		public override bool keepWaiting
		{
			get { return !mDone; }
		}

		public float progress
		{
			get { return mDone ? 1f : 0f; }
		}

		public byte[] bytes
		{
			get { return mDone ? mBytes : new byte[0]; }
		}

		public string text
		{
			get { return mDone ? Encoding.UTF8.GetString(mBytes) : string.Empty; }
		}

		// Null when the request succeeded.
		public string error
		{
			get { return mDone ? mError : null; }
		}

		// Header names in capitals, and the status line under "STATUS".
		public Dictionary<string, string> responseHeaders
		{
			get { return mDone ? mResponseHeaders : new Dictionary<string, string>(); }
		}

		public Texture2D texture
		{
			get
			{
				if (mTexture == null)
				{
					mTexture = new Texture2D(2, 2);
					mTexture.LoadImage(bytes);
				}
				return mTexture;
			}
		}

		// The stand-in has no bundle format: a downloaded bundle holds no assets.
		public AssetBundle assetBundle
		{
			get { return mDone && mError == null ? new AssetBundle() : null; }
		}

		// There is no cache: the bundle is downloaded each time.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		// Spaces become '+', other reserved characters %XX.
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public void Dispose()
		{
		}
	}
}
