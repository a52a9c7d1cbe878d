/*
 * Hosts one web page in a native web view that is sized to a UI panel, and can show accept, cancel
 * or checkbox buttons below it. The spawning code calls setButtons first if it wants buttons, then
 * requestURL, which measures the panel and loads the page. Page links that use the registered URL
 * scheme come back as messages; a goto message with a menu argument closes the dialog and opens
 * the matching game menu. The UserCloseInterstitial event, or a game reload, hides the web view.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class NotificationsController : MonoBehaviour
{
    #region PUBLIC_MEMBER_VARIABLES
    [Space(5)]
    [Header("General")]
    public WebView webView;
    /// <summary>
    /// Its rectangle on screen becomes the native web view's frame in GetWebViewRect.
    /// </summary>
    public RectTransform panelRect;
    [Header("Buttons")]
    public RectTransform ButtonsRow;
    public Button acceptButton;
    public Text acceptButtonText;
    public Button cancelButton;
    public Text cancelButtonText;
    public Toggle checkboxToggle;
    public Text checkboxText;
    #endregion

    #region PRIVATE_VARIABLES
    private string url;
    #endregion

    #region CONSTANTS
    /// <summary>
    /// Message host that asks for navigation; any other host is ignored.
    /// </summary>
    private const string GOTO_ACTION = "goto";

    /// <summary>
    /// Argument key whose value is matched against the menu names below.
    /// </summary>
    private const string GOTO_MENU = "menu";
    private const string VILLAGE_GOTO = "Village";
    private const string CONSTRUCTION_GOTO = "Construction";
    private const string SHIELDS_SHOP_GOTO = "ShieldsShop";
    private const string SETTINGS_GOTO = "Settings";
    private const string STADIUM_GOTO = "Stadium";
    private const string TRAINING_GOTO = "Training";
    private const string TUTORIAL_GOTO = "Tutorial";
    private const string HEROES_QUARRY_GOTO = "HeroesQuarry";
    private const string HEROES_QUARRY_SCROLL_GOTO = "HeroesQuarryScroll";
    private const string HEROES_QUARRY_EXCHANGE_SCROLL_GOTO = "HeroFighterExchangeScroll";
    private const string MISSIONS_GOTO = "Missions";
    #endregion

    #region PRIVATE_MEMBER_VARIABLES
    /// <summary>
    /// Kept in a field so the same delegate instance is the one registered with HudEventManager.
    /// </summary>
    UnityEngine.Events.UnityAction listenerReportClose;
    /// <summary>
    /// Can be null when the scene has no ApplicationFocusManager; every use checks for that.
    /// </summary>
    private ApplicationFocusManager mFocusManager;
    #endregion

    #region GETTERS_SETTERS

    #endregion

    #region UNITY_CALLBACKS

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // A zero sizeDelta makes the rect exactly the size of its anchor area, so the dialog fills
        // whatever region its anchors span.
        RectTransform rect = GetComponent<RectTransform>();
        if (rect != null) rect.sizeDelta = Vector2.zero;

        //Hide the buttons row until buttons are set
        ButtonsRow.gameObject.SetActive(false);

        mFocusManager = GameObject.FindObjectOfType<ApplicationFocusManager>();

        if(mFocusManager != null)
        {
            mFocusManager.OnGameReloaded.AddListener(OnCloseInterstitial);
        }
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start()
    {
        // The view is shown explicitly in requestURL once its frame is set, so it must not also
        // show itself when loading ends.
        webView.AutoShowOnLoadFinish = false;

        listenerReportClose = new UnityEngine.Events.UnityAction(OnCloseInterstitial);
        // Any sender of UserCloseInterstitial, including a goto link in this page, hides the web
        // view.
        HudEventManager.StartListening(UIEvents.HudEvents.UserCloseInterstitial, listenerReportClose);

        // Registers the scheme so that links using it reach OnDidReceiveMessageEvent as messages.
        webView.AddNewURLSchemeName(m_URLSchemeName);
    }

    /// <summary>
    /// Destroys this instance.
    /// </summary>
    private void OnDestroy()
    {
        // The web view is hidden explicitly as well as deactivated, so it does not stay on screen
        // after this object is gone.
        webView.gameObject.SetActive(false);
        webView.Hide();

        if(mFocusManager != null)
        {
            // Unhooked here because the focus manager can outlive this dialog.
            mFocusManager.OnGameReloaded.RemoveListener(OnCloseInterstitial);
        }

        // The close listener added in Start goes with the dialog, so they do not pile up.
        if (listenerReportClose != null)
            HudEventManager.StopListening(UIEvents.HudEvents.UserCloseInterstitial, listenerReportClose);
    }

    //Buttons
    /// <summary>
    /// Display notification with continue button and notification checkbox
    /// </summary>
    public void setButtons(string continueButtonText, UnityEngine.Events.UnityAction<bool> continueAction, string checkboxText)
    {
        acceptButtonText.text = continueButtonText;

        this.checkboxText.text = checkboxText;

        // The lambda reads the toggle when the button is clicked, so the callback receives the
        // checkbox state at that moment, not the state when the buttons were set.
        acceptButton.onClick.AddListener(() => continueAction(checkboxToggle.isOn));

        ButtonsRow.gameObject.SetActive(true);

        acceptButton.gameObject.SetActive(true);

        // This overload never activates the cancel button, so only accept and the checkbox are
        // shown.
        checkboxToggle.gameObject.SetActive(true);
    }

    public void setButtons(string acceptButtonText, UnityEngine.Events.UnityAction AcceptAction, string cancelButtonText, UnityEngine.Events.UnityAction CancelAction)
    {
        this.acceptButtonText.text = acceptButtonText;
        this.cancelButtonText.text = cancelButtonText;

        acceptButton.onClick.AddListener(AcceptAction);
        cancelButton.onClick.AddListener(CancelAction);

        ButtonsRow.gameObject.SetActive(true);

        acceptButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
    }
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Must run after setButtons when buttons are wanted, because it measures the panel with the
    /// layout that exists at call time.
    /// </summary>
    public void requestURL(string newURL)
    {
        url = newURL;

        webView.gameObject.SetActive(true);

        // Brings a freshly spawned panel's layout up to date, so GetWebViewRect does not read
        // stale or zero sizes.
        Canvas.ForceUpdateCanvases();

        // The frame is set before Show and LoadRequest so the view appears at the panel's position
        // from the start.
        webView.Frame = GetWebViewRect();
        webView.Show();
        webView.LoadRequest(url);
    }
    #endregion

    #region PRIVATE_MEMBER_FUNCTIONS
    /// <summary>
    /// Maps the panel's local corners through world space to screen pixels, then moves the origin
    /// to the top edge. Screen y grows upward, so the result is the distance from the screen top.
    /// Example: screen height 1920 with corners at (100,200) and (980,1700) gives a size of
    /// (880,1500) and y = 1920 - (200 + 1500) = 220, so the rect is (100,220,880,1500).
    /// </summary>
    private Rect GetWebViewRect()
    {
        Rect _rect;
        var panelBottomLeft = panelRect.rect.min;
        var panelBottomRight = panelRect.rect.max;
        //Convert to world space coordinates
        var worldBottomLeft = (Vector2)panelRect.TransformPoint(panelBottomLeft);
        var worldBottomRight = (Vector2)panelRect.TransformPoint(panelBottomRight);
        //Convert to screen space coordinates
        var topLeftWorldSpace = (Vector2)Camera.main.WorldToScreenPoint(worldBottomLeft);
        var botRightWorldSpace = (Vector2)Camera.main.WorldToScreenPoint(worldBottomRight);
        //Calculate width & height
        Vector2 size = botRightWorldSpace - topLeftWorldSpace;
        //Flip coordinates
        topLeftWorldSpace.y = Screen.height - (topLeftWorldSpace.y + size.y);
        //Intialize rect
        _rect = new Rect(topLeftWorldSpace, size);

        return _rect;
    }

    //- WebView events
    /// <summary>
    /// Subscribes to the web view events.
    /// </summary>
    void OnEnable()
    {
        // These events are static and fire for every web view, which is why each handler compares
        // the sender with webView.
        WebView.DidStartLoadEvent += OnDidStartLoadEvent;
        WebView.DidFinishLoadEvent += OnDidFinishLoadEvent;
        WebView.DidFailLoadWithErrorEvent += OnDidFailLoadWithErrorEvent;
        WebView.DidReceiveMessageEvent += OnDidReceiveMessageEvent;
    }

    /// <summary>
    /// Unsubscribes from the web view events.
    /// </summary>
    void OnDisable()
    {
        WebView.DidStartLoadEvent -= OnDidStartLoadEvent;
        WebView.DidFinishLoadEvent -= OnDidFinishLoadEvent;
        WebView.DidFailLoadWithErrorEvent -= OnDidFailLoadWithErrorEvent;
        WebView.DidReceiveMessageEvent -= OnDidReceiveMessageEvent;
    }

    /// <summary>
    /// Raises the did start load event event.
    /// </summary>
    /// <param name="_webview">_web view.</param>
    void OnDidStartLoadEvent(WebView _webview)
    {
        // Ignores events raised by other web views.
        if (webView == _webview)
            Debug.LogError("Webview did start loading request.");
    }

    /// <summary>
    /// Raises the did finish load event event.
    /// </summary>
    /// <param name="_webview">_web view.</param>
    void OnDidFinishLoadEvent(WebView _webview)
    {
        if (webView == _webview)
            Debug.LogError("Webview did finish loading request.");
    }


    /// <summary>
    /// Raises the did fail load with error event event.
    /// </summary>
    /// <param name="_webview">_web view.</param>
    /// <param name="_error">_error.</param>
    void OnDidFailLoadWithErrorEvent(WebView _webview, string _error)
    {
        if (webView == _webview)
            Debug.LogError("Webview did fail with error: " + _error);
    }


    /// <summary>
    /// Raises the did receive message event event.
    /// </summary>
    /// <param name="_webview">_webview.</param>
    /// <param name="message">Message.</param>
    private void OnDidReceiveMessageEvent (WebView _webview, WebViewMessage message)
    {
        // Ignores messages from other web views, like the other handlers.
        if (webView != _webview)
            return;

        Debug.LogError("Mensaje del HTML OnDidReceiveMessageEvent -> " + message);

        // A message with the goto host and a menu argument such as Missions opens that menu. Other
        // hosts, and goto messages without a menu argument, do nothing.
        switch (message.Host)
        {
            case GOTO_ACTION:

                if (message.Arguments != null)
                {

                    if (message.Arguments.ContainsKey(GOTO_MENU))
                    {

                        MenuType type;

                        switch (message.Arguments[GOTO_MENU])
                        {
                            case VILLAGE_GOTO:
                                type = MenuType.Village;
                                break;
                            case CONSTRUCTION_GOTO:
                                type = MenuType.Construction;
                                break;
                            case SHIELDS_SHOP_GOTO:
                                type = MenuType.ShieldsShop;
                                break;
                            case SETTINGS_GOTO:
                                type = MenuType.Settings;
                                break;
                            case STADIUM_GOTO:
                                type = MenuType.Stadium;
                                break;
                            case TRAINING_GOTO:
                                type = MenuType.Training;
                                break;
                            case TUTORIAL_GOTO:
                                type = MenuType.Tutorial;
                                break;
                            case HEROES_QUARRY_GOTO:
                                type = MenuType.HeroesQuarry;
                                break;

                            case HEROES_QUARRY_SCROLL_GOTO:
                                type = MenuType.HeroesQuarryScroll;
                                break;

                            case HEROES_QUARRY_EXCHANGE_SCROLL_GOTO:
                                type = MenuType.HeroFighterExchangeScroll;
                                break;
                            case MISSIONS_GOTO:
                                type = MenuType.Missions;
                                break;
                            default:
                                // Any menu value not listed falls back to the village.
                                type = MenuType.Village;
                                break;
                        }
                        // The close event is raised before the menu opens, so the web view is
                        // hidden (and the dialog manager tears the dialog down) before the menu
                        // opens.
                        HudEventManager.TriggerEvent(UIEvents.HudEvents.UserCloseInterstitial);
                        Singleton<HudController>.Instance.OpenMenu(type);
                    }
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region CALLBACK_METHODS
    /// <summary>
    /// Reached from the UserCloseInterstitial event and from a game reload. It only hides the view;
    /// the dialog manager destroys the dialog object.
    /// </summary>
    private void OnCloseInterstitial()
    {
        webView.gameObject.SetActive(false);
        webView.Hide();
    }
    #endregion

    /// <summary>
    /// Scheme name registered in Start; page links that use it are turned into messages.
    /// </summary>
    private static string m_URLSchemeName = "unity";
}
