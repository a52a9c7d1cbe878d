/*
 * Spawns and tracks the web page dialog as a child of this object, and allows only one at a time
 * through isOnInterstitialDialog. Code can open a dialog directly through ShowInterstitial. The
 * InterstitialActivate event shows the cached promo at most once per local calendar day. The
 * NotificationActivate event shows the URL waiting in PlayerPrefs. When a push notification
 * arrives while the app runs, its URL is stored and shown at once. A notification that launched
 * the app before the config cache was ready is only stored, and OnConfigCacheReady shows it
 * later. UserCloseInterstitial clears the pending URL and destroys every child dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

public class NotificationsDialogManager : MonoBehaviour
{
    #region PUBLIC_MEMBER_VARIABLES
    [Space(5)]
    [Header("General")]
    public GameObject notifDialog;
    public Canvas canvas;
    #endregion

    #region PRIVATE_VARIABLES
    private UnityEngine.Events.UnityAction listenerReport;
    private UnityEngine.Events.UnityAction listenerReportNotif;
    private UnityEngine.Events.UnityAction listenerReportClose;
    /// <summary>
    /// Blocks a second dialog. It is cleared only by OnCloseInterstitial, so a dialog that is never
    /// closed keeps the promo and ShowInterstitial calls from showing anything.
    /// </summary>
    private bool isOnInterstitialDialog;
    /// <summary>
    /// Last dialog spawned; OnCloseInterstitial destroys it.
    /// </summary>
    private GameObject interstitialDialog;
    private bool isNotif;
    private bool isLoaded;
    private string urlNotification;
    /// <summary>
    /// PlayerPrefs key holding the local date of the last promo shown, as an "MM/dd/yyyy" string.
    /// </summary>
    private const string PROMO_DATE = "lastPromo";
    /// <summary>
    /// PlayerPrefs key for the notification URL waiting to be shown; an empty string means nothing
    /// is pending.
    /// </summary>
    private const string URL_NOTIF = "urlNotif";
    #endregion

    #region CONSTANTS
    #endregion

    #region PRIVATE_MEMBER_VARIABLES
    /// <summary>
    /// Cached result of the scene search in Instance.
    /// </summary>
    private static NotificationsDialogManager modalPanel;
    #endregion

    #region FACTORY_METHODS
    // Singleton instance
    public static NotificationsDialogManager Instance()
    {
        // Searches the scene only while nothing is cached; if no instance exists, it logs an error
        // and returns null.
        if (!modalPanel)
        {
            modalPanel = FindObjectOfType(typeof(NotificationsDialogManager)) as NotificationsDialogManager;
            if (!modalPanel)
            {
                Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
            }
        }
        return modalPanel;
    }
    #endregion

    #region UNITY_CALLBACKS
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        isLoaded = false;

        //Subscribe To InterstitialActivate
        listenerReport = new UnityEngine.Events.UnityAction(OnShowInterstitial);
        HudEventManager.StartListening(UIEvents.HudEvents.InterstitialActivate, listenerReport);

        //Subscribe To NotificationActivate
        listenerReportNotif = new UnityEngine.Events.UnityAction(OnShowNotification);
        HudEventManager.StartListening(UIEvents.HudEvents.NotificationActivate, listenerReportNotif);

        //Subscribe To ClosePromo
        listenerReportClose = new UnityEngine.Events.UnityAction(OnCloseInterstitial);
        HudEventManager.StartListening(UIEvents.HudEvents.UserCloseInterstitial, listenerReportClose);

        isOnInterstitialDialog = false;
        // Called for notifications that arrive while the app is running.
        NotificationService.DidReceiveRemoteNotificationEvent += OnDidReceiveRemoteNotification;

        // Called when a notification launched the app; until the config cache is ready its URL is
        // only stored.
        NotificationService.DidLaunchWithRemoteNotificationEvent += OnDidLaunchWithRemoteNotification;
    }

    /// <summary>
    /// The notification events are static, so this instance leaves them when it goes with its scene.
    /// </summary>
    private void OnDestroy()
    {
        NotificationService.DidReceiveRemoteNotificationEvent -= OnDidReceiveRemoteNotification;
        NotificationService.DidLaunchWithRemoteNotificationEvent -= OnDidLaunchWithRemoteNotification;
    }
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Displays the interstitial with the given URL.
    /// </summary>
    /// <param name="url"></param>
    public void ShowInterstitial(string url)
    {
        //Check if the confirmation dialog is open
        if (!isOnInterstitialDialog)
        {
            // The flag is set before spawning, so a call from inside the spawn cannot open a
            // second dialog.
            isOnInterstitialDialog = true;
            //Instantiate the confirmation panel
             interstitialDialog = notifDialog.Spawn(transform);
            // Forces unit scale on the spawned dialog under this transform.
            interstitialDialog.transform.localScale = Vector3.one;

            //Get the controller for more advance customization
            NotificationsController _notificationsController = interstitialDialog.GetComponentInChildren<NotificationsController>();
            //Request URL
            _notificationsController.requestURL(url);
        }
    }

    /// <summary>
    /// Displays notification with continue button and notification checkbox.
    /// </summary>
    public void ShowInterstitial(string url, string continueButtonText, UnityEngine.Events.UnityAction<bool> ContinueAction, string checkboxText)
    {
        //Check if the confirmation dialog is open
        if (!isOnInterstitialDialog)
        {
            isOnInterstitialDialog = true;
            //Instantiate the confirmation panel
            interstitialDialog = notifDialog.Spawn(transform);
            interstitialDialog.transform.localScale = Vector3.one;

            //Get the controller for more advance customization
            NotificationsController _notificationsController = interstitialDialog.GetComponentInChildren<NotificationsController>();

            // Buttons are set before requestURL, so the button row is already active when the web
            // view frame is measured.
            _notificationsController.setButtons(continueButtonText, ContinueAction, checkboxText);
        
            //Request URL
            _notificationsController.requestURL(url);
        }
    }

    /// <summary>
    /// Same as the other overloads, but with separate accept and cancel callbacks and no checkbox.
    /// </summary>
    public void ShowInterstitial(string url, string acceptButtonText, UnityEngine.Events.UnityAction AcceptAction, string cancelButtonText, UnityEngine.Events.UnityAction CancelAction)
    {
        if (!isOnInterstitialDialog)
        {
            isOnInterstitialDialog = true;
            //Instantiate the confirmation panel
            interstitialDialog = notifDialog.Spawn(transform);
            interstitialDialog.transform.localScale = Vector3.one;

            //Get the controller for more advance customization
            NotificationsController _notificationsController = interstitialDialog.GetComponentInChildren<NotificationsController>();

            _notificationsController.setButtons(acceptButtonText, AcceptAction, cancelButtonText, CancelAction);

            //Request URL
            _notificationsController.requestURL(url);
        }
    }
    #endregion

    #region PRIVATE_MEMBER_FUNCTIONS
    #endregion

    #region CALLBACK_METHODS
    private void OnShowInterstitial()
    {
        // Uses local time and a fixed format, so the once-a-day check rolls over at local
        // midnight.
        string _date = System.DateTime.Now.ToString("MM/dd/yyyy");

        Debug.LogError("Fecha almacenada -> " + PlayerPrefs.GetString(PROMO_DATE) + " Fecha actual: " + _date);
        
        //Check if the promo was already shown today
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString(PROMO_DATE)) && PlayerPrefs.GetString(PROMO_DATE) == _date)
        {
            // The stored date equals today's, so the promo was already shown today.
            return;
        }

        //Check if the confirmation dialog is open
        if (isOnInterstitialDialog)
        {
            // Another dialog is open. The date is not written, so the promo can still show later
            // today.
            return;
        }
       
        // The promo date is saved only after the dialog has been spawned, so skipped attempts do
        // not use up the day.
        isOnInterstitialDialog = true;
        //Instantiate the confirmation panel
        interstitialDialog = notifDialog.Spawn(transform);
        interstitialDialog.transform.localScale = Vector3.one;
        //Get the controller for more advance customization
        NotificationsController _notificationsController = interstitialDialog.GetComponentInChildren<NotificationsController>();
        //Request URL
        _notificationsController.requestURL(Singleton<Cache>.Instance.Promo.Url);

        //Activate Promo Flag
        PlayerPrefs.SetString(PROMO_DATE, _date);
    }

    private void OnShowNotification()
    {
        // Skips the open-dialog check, so a notification always replaces whatever dialog is
        // showing.
        isOnInterstitialDialog = true;

        // Destroy takes effect at the end of the frame, so the old children are removed after the
        // new one has been added.
        foreach (Transform _child in transform)
        {
            Destroy(_child.gameObject);
        }
        //Instantiate the confirmation panel
        interstitialDialog = notifDialog.Spawn(transform);
        interstitialDialog.transform.localScale = Vector3.one;

        //Get the controller for more advance customization
        NotificationsController _notificationsController = interstitialDialog.GetComponentInChildren<NotificationsController>();

        // Reads the pending URL and then clears it, so a later OnConfigCacheReady does not show it
        // again.
        _notificationsController.requestURL(PlayerPrefs.GetString(URL_NOTIF));

        PlayerPrefs.SetString(URL_NOTIF, string.Empty);
    }

    private void OnCloseInterstitial()
    {
        isOnInterstitialDialog = false;

        // Clears the pending URL so a notification that was closed is not shown again.
        PlayerPrefs.SetString(URL_NOTIF, string.Empty);

        //Destroy the gameobject
        Destroy(interstitialDialog.gameObject);

        // Besides the tracked dialog, removes every other child, such as a promo that
        // OnShowNotification did not track.
        foreach (Transform _child in transform)
        {
            Destroy(_child.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Raised event when config cache is ready.
    /// </summary>
    public void OnConfigCacheReady()
    {
        isLoaded = true;

        // The promo is raised only when a promo URL exists and no notification URL is pending. A
        // pending notification takes priority.
        if (!string.IsNullOrEmpty(Singleton<Cache>.Instance.Promo.Url) && string.IsNullOrEmpty(PlayerPrefs.GetString(URL_NOTIF)))
        {
            HudEventManager.TriggerEvent(UIEvents.HudEvents.InterstitialActivate);
        }

        // Shows the URL stored by a launch notification, which was held until the config cache was
        // ready.
        if(!string.IsNullOrEmpty(PlayerPrefs.GetString(URL_NOTIF)))
        {
            HudEventManager.TriggerEvent(UIEvents.HudEvents.NotificationActivate);
        }
    }

    #region NOTIFICATIONS_METHODS
    void OnDidReceiveRemoteNotification (CrossPlatformNotification _notification)
    {
        Debug.LogError("Enter OnDidReceiveRemoteNotification");
        Debug.LogError("Remote Notif -> " + _notification.ToString());
        OnRemoteNotificationReceived(_notification, false);
    }

    void OnDidLaunchWithRemoteNotification (CrossPlatformNotification _notification)
    {
        Debug.LogError("Enter OnDidLaunchWithRemoteNotification");
        Debug.LogError("Remote Notif -> " + _notification.ToString());
        OnRemoteNotificationReceived(_notification, true);
    }

    private void OnRemoteNotificationReceived (CrossPlatformNotification _notification, bool _isLaunchNotification)
    {
        Debug.LogError("Enter OnRemoteNotificationReceived");
        Debug.LogError("Remote Notif -> " + _notification.ToString());
        Debug.LogError("User Info");

        // Copies the keys into an array so they can be logged by index.
        var _keysToPrint    = new string[_notification.UserInfo.Keys.Count];
        _notification.UserInfo.Keys.CopyTo (_keysToPrint, 0);

        for (int _iter = 0; _iter < _keysToPrint.Length; _iter++)
        {
            Debug.LogError("Key: " + _keysToPrint [_iter]);
            Debug.LogError(_notification.UserInfo [_keysToPrint [_iter]]);
        }

        // A non-empty value under p is used directly as the page URL; a missing p counts as empty.
        string _urlNotif = System.Convert.ToString(_notification.UserInfo["p"]);

        if (string.IsNullOrEmpty(_urlNotif))
        {
            // When p is empty, the address under u is downloaded; nothing is stored unless that
            // download succeeds.
            _urlNotif = _notification.UserInfo["u"].ToString();
            //Getting Text From direct Path
            StartCoroutine(GetTextFromWWW(_urlNotif, _isLaunchNotification));
        }
        else
        {
            Debug.LogError("Llega notificacion con booleano -> " + _isLaunchNotification);

            // A p value without "http" in it is ignored, and no dialog opens.
            if (_urlNotif.Contains("http"))
            {
                urlNotification = _urlNotif;
                PlayerPrefs.SetString(URL_NOTIF, _urlNotif);
                isNotif = true;
                // Launch notifications are only stored until OnConfigCacheReady has run; it shows them.
                if (!_isLaunchNotification || isLoaded)
                {           
                    HudEventManager.TriggerEvent(UIEvents.HudEvents.NotificationActivate);
                }
            }
        }
    }

    /// <summary>
    /// Downloads the address. On success it stores that same address as the pending URL and keeps
    /// the downloaded text in urlNotification.
    /// </summary>
    IEnumerator GetTextFromWWW(string urlNotif, bool _isLaunchNotification)
    {
        WWW www = new WWW(urlNotif);

        // Waits for the request to finish before checking the result.
        yield return www;

        // On error nothing is stored and no dialog opens.
        if (www.error != null)
        {
        }
        else
        {
            urlNotification = www.text;
            PlayerPrefs.SetString(URL_NOTIF, urlNotif);
            isNotif = true;
            // Like the p path: a notification that launched the app waits for OnConfigCacheReady,
            // unless it has run already.
            if (!_isLaunchNotification || isLoaded)
            {
                HudEventManager.TriggerEvent (UIEvents.HudEvents.NotificationActivate);
            }
        }
    }
    #endregion
}
