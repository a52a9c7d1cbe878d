/*
 * Shows Url as an interstitial through NotificationsDialogManager, optionally appending the cached
 * user's language and a platform tag.
 */
using UnityEngine;

public class OpenWebViewOnEvent : MonoBehaviour
{
	public string Url;

	public bool LocalizeAndSegment = true;

	private static readonly string QUERY_STRING = "?lang={0}&plat={1}";

	private static readonly string ANDROID_PLATFORM = "adr";

	private static readonly string IOS_PLATFORM = "ios";

	public void OpenWebView()
	{
		string url = Url;
		if (LocalizeAndSegment)
		{
			// For language "en", this appends "?lang=en&plat=adr".
			url += string.Format(QUERY_STRING, Singleton<Cache>.Instance.User.Language, ANDROID_PLATFORM);
		}
		NotificationsDialogManager.Instance().ShowInterstitial(url);
	}
}
