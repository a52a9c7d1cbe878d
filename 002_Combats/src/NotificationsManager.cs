/*
 * Receives remote push notifications from the VoxelBusters NotificationService and pulls a URL out
 * of their user info. Handlers are attached to the static service events in Awake and detached in
 * OnDestroy, and both the received and launch events feed one shared handler. A value under key
 * "p" that contains "http" is stored directly; otherwise the text downloaded from the address
 * under key "u" becomes the URL. Each successful path saves to PlayerPrefs and sets isNotif.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using VoxelBusters.NativePlugins;

public class NotificationsManager : MonoBehaviour {
	/* A private reference only this class can access to
	 * singleton 
	 */
	private static NotificationsManager modalPanel;
	private static readonly string PROMO_DATE = "lastPromo";
	private static readonly string URL_NOTIF = "urlNotif";

	/// <summary>
	/// Looks up the scene's instance on the first call and caches it. If there is none, it logs an
	/// error and returns null, and the next call searches again.
	/// </summary>
	public static NotificationsManager Instance(){
	if (!modalPanel) {
			modalPanel = FindObjectOfType(typeof (NotificationsManager) ) as NotificationsManager;
			if (!modalPanel) {
				Debug.LogError ("There needs to be one active ModalPanel script on a GameObject in your scene.");
			} 
		} 
		return modalPanel;
	}

	[Header ("General")]
	[Space (5)]
	UnityAction listenerReport;


	UnityAction listenerReportNotif;
	UnityAction listenerReportClose;


	private bool isOnInterstitialDialog;
	private GameObject interstitialDialog;

	private bool isNotif;

	private bool isLoaded;

	private string urlNotification;

	void Awake(){
		isLoaded = false;
		isOnInterstitialDialog = false;
		NotificationService.DidReceiveRemoteNotificationEvent += OnDidReceiveRemoteNotification;
		NotificationService.DidLaunchWithRemoteNotificationEvent += OnDidLaunchWithRemoteNotification;
	}

	// The notification events are static: they are left when this object goes.
	void OnDestroy(){
		NotificationService.DidReceiveRemoteNotificationEvent -= OnDidReceiveRemoteNotification;
		NotificationService.DidLaunchWithRemoteNotificationEvent -= OnDidLaunchWithRemoteNotification;
	}

	void OnDidReceiveRemoteNotification (CrossPlatformNotification _notification)
	{
		Debug.LogError ("Enter OnDidReceiveRemoteNotification");
		Debug.LogError ("Remote Notif -> " + _notification.ToString ());
		OnRemoteNotificationReceived (_notification, false);
	}

	void OnDidLaunchWithRemoteNotification (CrossPlatformNotification _notification)
	{
		Debug.LogError ("Enter OnDidLaunchWithRemoteNotification");
		Debug.LogError ("Remote Notif -> " + _notification.ToString ());
		OnRemoteNotificationReceived (_notification, true);
	}

	void OnRemoteNotificationReceived(CrossPlatformNotification _notification, bool _isLaunchNotification){
		Debug.LogError ("Enter OnRemoteNotificationReceived");
		Debug.LogError ("Remote Notif -> " + _notification.ToString ());
		Debug.LogError ("User Info");

		// The keys are copied into an array so they can be walked by index; this loop only writes
		// to the log.
		string[] _keys					=	new string[_notification.UserInfo.Keys.Count];
		_notification.UserInfo.Keys.CopyTo(_keys, 0);
		for (int i = 0; i < _keys.Length; i++)
		{
			// Get single user info value
			Debug.LogError ("Key: "+_keys[i]);
			Debug.LogError (_notification.UserInfo[_keys[i]]);
		}
		// Get userinfo value
		string _urlNotif = System.Convert.ToString (_notification.UserInfo ["p"]);

		// A null or empty value under "p" falls back to fetching the address under "u". A
		// non-empty value without "http" is ignored.
		if (string.IsNullOrEmpty (_urlNotif)) {
			_urlNotif = _notification.UserInfo ["u"].ToString ();
			StartCoroutine (GetTextFromWWW (_urlNotif, _isLaunchNotification));
		} else {
			if (_urlNotif.Contains ("http")) {
				urlNotification = _urlNotif;
				PlayerPrefs.SetString (URL_NOTIF, _urlNotif);
				isNotif = true;
			}
		}
	}


	IEnumerator GetTextFromWWW(string urlNotif, bool _isLaunchNotification){
		WWW www = new WWW(urlNotif);
		yield return www;

		// On a download error nothing is stored and isNotif keeps its value.
		if(www.error != null){
			
		}else{
			// The response body becomes urlNotification, while PlayerPrefs receives the request
			// address rather than that body.
			urlNotification = www.text;
			PlayerPrefs.SetString (URL_NOTIF, urlNotif);
			isNotif = true;
		}
	}
}
