/*
 * Runs the HUD settings menu: editing the user name, audio and notification toggles, a language
 * picker built from the localized languages, avatar picking, and linking the account to Facebook.
 * Setup waits until both the Cache and the Configuration report being initialized; TryInitialize
 * is called from Start and from either initialization event, then fills the controls from the
 * cached user and listens to that user's changes. Control changes are written back through Cache
 * or Settings, and a language change or a successful Facebook link loads a loading scene. The
 * Facebook link runs as a chain: confirmation dialog, terms interstitial, SDK login, Graph API
 * call for the user id, then a backend link request.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class UserSettingsMenu : HudMenu
{
    /// <summary>
    /// Suffix appended to the application version in VersionLabel.
    /// </summary>
    public static string UNIVERSE_TAG = " (p)";
    /// <summary>
    /// Scene loaded after a successful Facebook link; the LoadingScene field is what user removal
    /// and a language change load instead.
    /// </summary>
    private static readonly string INITIAL_SCENE_NAME = "InitialLoadingScene";
    public static readonly string TITLE = "904.text.title";
    public static readonly string NOT_VALID_IMAGE = "904.text.invalid.avatar";
    public static readonly MenuType MENU_TYPE = MenuType.Settings;
    /// <summary>
    /// Empty, so the menu asks the HUD for no resource bars.
    /// </summary>
    private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[0];


    [Header("Settings")]
    public string LoadingScene = "InitialLoadingScene";

    [Header("Prefabs")]
    public LanguageToggle languageTogglePrefab;

    [Header("UI Elements")]
    public InputField UsernameInputField;
    public Toggle AudioToggle;
    public Toggle NotificationsToggle;
    public ToggleGroup LanguageToggleGroup;
    public Transform LanguageFlagsContainer;
    public Text VersionLabel;

    [Header("905 Dialog Ids")]
    public string title905Id = "905.text.header";
    public string description905Id = "905.text.body";
    public string buttonAcceptId = "000.text.accept";
    public string buttonCancelId = "000.text.cancel";

    [Header("950 Dialog Ids")]
    private string error950 = string.Empty;
    public string information950 = "text.info";
    public string fbFeatureInfo = "950.text.info";
    public string fbLegalTerms = "950.text.legal.terms";
    public string restartApp950 = "950.text.restart.app";
    public string fbLoginFailed950 = "950.text.conection.failed";
    public string fbLinkFailed950 = "950.text.login.failed";
    public string fbCheckboxText950 = "950.text.connected";
    public string fbLoginContinue950 = "950.text.continue";
    public string loginInProgress950 = "950.text.login.in.progress";
    // Models

    private User mUser;
    private List<LanguageToggle> mLanguages;
    private string mCurrentLanguage;
    /// <summary>
    /// Set while the name field has focus, so the focus manager is switched only once per edit;
    /// OnUsernameSet clears it when the edit ends.
    /// </summary>
    private bool mEditingName;
    private ApplicationFocusManager mFocusManager;
    /// <summary>
    /// Holds the checkbox state from the terms interstitial and is sent with the backend link
    /// request.
    /// </summary>
    private bool mFbAcceptedTerms = false;

    private void Awake()
    {
        UsernameInputField.onEndEdit.AddListener(OnUsernameSet);

        AudioToggle.onValueChanged.AddListener(OnAudioToggleChanged);
        NotificationsToggle.onValueChanged.AddListener(OnNotificationsToggleChanged);

        // Four language toggles are pooled ahead of TryInitialize, which spawns one per available
        // language.
        languageTogglePrefab.CreatePool(4);

        mFocusManager = FindObjectOfType<ApplicationFocusManager>();

        FacebookManager.Instance.Init();
    }

    private void Start()
    {
        // This first attempt covers both singletons already being initialized when the menu
        // starts; otherwise one of the listeners below completes setup later.
        TryInitialize();

        Singleton<Cache>.Instance.OnInitialized.AddListener(TryInitialize);
        Singleton<Configuration>.Instance.OnInitialized.AddListener(TryInitialize);
    }

    private void OnDestroy()
    {
        Singleton<Cache>.Instance.OnInitialized.RemoveListener(TryInitialize);
        Singleton<Configuration>.Instance.OnInitialized.RemoveListener(TryInitialize);

        if (mUser != null)
        {
            mUser.OnUserChanged -= OnUserChanged;
        }
    }

    private void Update()
    {
        if (UsernameInputField.isFocused)
        {
            // On the first frame the name field reports focus, the focus manager is switched with
            // SetStrict, and mEditingName blocks repeating the call until OnUsernameSet ends the
            // edit.
            if (!mEditingName && mFocusManager != null)
            {
                mEditingName = true;
                mFocusManager.SetStrict(false, true, false);
            }
        }
    }

    #region Menu Interface

    public override ResourceBar[] GetBarsRequired()
    {
        return BARS_REQUIRED;
    }

    public override MenuType GetMenuType()
    {
        return MENU_TYPE;
    }

    public override string GetTitle()
    {
        return Singleton<Configuration>.Instance.Localization.GetText(TITLE);
    }

    public override void OnFocusGained()
    {
        base.OnFocusGained();
        // Each time it gains focus, the menu starts at a tenth of its size and iTween scales it
        // back to full size over half a second.
        transform.localScale = Vector3.one * 0.1f;
        iTween.ScaleTo(gameObject, Vector3.one, 0.5f);
    }

    public override void OnRemoval()
    {

    }

    public void TryInitialize()
    {
        if (
            Singleton<Cache>.Instance.IsInitialized &&
            Singleton<Configuration>.Instance.IsInitialized
            )
        {
            mUser = Singleton<Cache>.Instance.User;
            // The current language is recorded before the toggles are built, so the selection
            // below and OnLanguageToggleChanged can compare against it.
            mCurrentLanguage = mUser.Language;

            mLanguages = new List<LanguageToggle>();
            List<string> languages = Singleton<Configuration>.Instance.Localization.GetAvailableLanguages();
            for (int i = 0; i < languages.Count; ++i)
            {
                LanguageToggle toggle = languageTogglePrefab.Spawn();
                toggle.Init(languages[i]);
                toggle.transform.SetParent(LanguageFlagsContainer);
                toggle.transform.localScale = Vector3.one;

                mLanguages.Add(toggle);

                // A partir del container de idiomas buscamos el toggle asociado para engancharnos a su evento de cambio.

                Toggle photoToggle = toggle.GetComponent<Toggle>();
                // Putting every spawned toggle in one ToggleGroup keeps at most one language on;
                // all of them share OnLanguageToggleChanged.
                photoToggle.group = LanguageToggleGroup;
                photoToggle.onValueChanged.AddListener(OnLanguageToggleChanged);
            }
            // All toggles are cleared before the user's language is switched on. Turning it on
            // raises OnLanguageToggleChanged, but since that language equals mCurrentLanguage no
            // request is sent.
            LanguageToggleGroup.SetAllTogglesOff();
            SelectLanguageToggle(mCurrentLanguage);

            // Init draws the current user values, then subscribes to later changes.
            Init(mUser);

            // If a value differs from the toggle's current state, setting isOn raises the handler
            // registered in Awake, which writes the same value back to Settings or Cache.
            AudioToggle.isOn = Singleton<Settings>.Instance.AudioEnabled;
            NotificationsToggle.isOn = mUser.NotificationsEnabled;

            VersionLabel.text = Application.version + UNIVERSE_TAG;

            // A Facebook session still open for a user who is not linked is logged out, so the SDK
            // state matches the cached user.
            if (!Singleton<Cache>.Instance.User.IsFacebookLinked)
            {
                if (FacebookManager.Instance.IsLoggedIn)
                {
                    FacebookManager.Instance.LogOut();
                }
            }
        }
    }

    #endregion

    #region Button Callbacks

    public void RemoveUser()
    {
        // On success, OnUserRemoved loads LoadingScene.
        Singleton<Backend>.Instance.DebugDeleteUser(Singleton<Cache>.Instance.User.DeviceID, OnUserRemoved);
    }

    public void ChangeName()
    {
        UsernameInputField.Select();
    }

    public void ChangeAvatar()
    {
        Singleton<ImagePickHandler>.Instance.PickImage(OnImagePicked, true, true, 200);
    }

    public void LinkToFacebook()
    {
        // Accepting the dialog opens a terms interstitial in the user's language, and its callback
        // starts the SDK login, whose result goes to AuthCallBack. Cancelling does nothing.
        Singleton<DefaultDialogManager>.Instance.ShowConditionalDialog(information950, fbFeatureInfo, buttonAcceptId, buttonCancelId,
            () => NotificationsDialogManager.Instance().ShowInterstitial(
                        "http://static.terms.example:8080/pub/web/terms/terms_mini.html?lang=" + Singleton<Cache>.Instance.User.Language,
                           Singleton<Configuration>.Instance.Localization.GetText(fbLoginContinue950),
                           ((acceptedTerms) =>
                                   {
                                       HudEventManager.TriggerEvent(UIEvents.HudEvents.UserCloseInterstitial);
                                       // The checkbox result is kept for the later FacebookLink
                                       // backend call.
                                       mFbAcceptedTerms = acceptedTerms;
                                       mFocusManager.SetStrict(false, true, false);

                                       List<string> permissions = new List<string>() { "public_profile" };

                                       // Any existing session is closed first, so the login starts
                                       // fresh, asking only for the public_profile read
                                       // permission.
                                       if (FacebookManager.Instance.IsLoggedIn)
                                           FacebookManager.Instance.LogOut();

                                       FacebookManager.Instance.LogInWithReadPermissions(permissions, AuthCallBack);
                                   }),
                                    Singleton<Configuration>.Instance.Localization.GetText(fbCheckboxText950)
                        ),
            () => { return; }, Dialogs.DialogId.Unknown);
    }

    private void AuthCallBack(ILoginResult result)
    {
        // A login error shows a failure dialog; with no error but no active session, nothing
        // happens.
        if (result.Error != null)
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(information950, fbLoginFailed950, buttonAcceptId, () => { return; }, () => { return; }, Dialogs.DialogId.Unknown);
        }
        else
        {
            if (FacebookManager.Instance.IsLoggedIn)
            {
                // The blocker stays up across the Graph API call and the backend link.
                // GetFacebookUserInfo hides it on failure, and OnFacebookLinkAction hides it once
                // the backend answers.
                Singleton<HudController>.Instance.Blocker.Show(Singleton<Configuration>.Instance.Localization.GetText(loginInProgress950), false);
                FB.API("/me?fields=id,third_party_id", HttpMethod.GET, GetFacebookUserInfo);
            }
        }
    }

    private void GetFacebookUserInfo(IResult result)
    {
        // A failure is assumed if the SDK reports an error or if the raw response text contains
        // "Error".
        if (result.Error != null || result.RawResult.Contains("Error"))
        {
            Singleton<HudController>.Instance.Blocker.Hide(false);
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(information950, fbLinkFailed950, buttonAcceptId, () => { return; }, () => { return; }, Dialogs.DialogId.Unknown);
        }
        else
        {
            string fbUID = result.ResultDictionary["id"].ToString();
            string fbID = result.ResultDictionary["third_party_id"].ToString();
            // Only the "id" value is sent to the backend, together with the device id and the
            // terms choice.
            Singleton<Backend>.Instance.FacebookLink(Singleton<Cache>.Instance.User.DeviceID, mFbAcceptedTerms, fbUID, OnFacebookLinkAction);
        }
    }

    private void OnFacebookLinkAction(BackendResponse response, bool result)
    {
        Singleton<HudController>.Instance.Blocker.Hide(false);

        if (response.Status == ResponseStatus.OK)
        {
            // Both dialog callbacks load the initial scene, so the app starts over from loading
            // however the dialog is dismissed.
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(information950, restartApp950, buttonAcceptId, () => { SceneManager.LoadScene(INITIAL_SCENE_NAME); }, () => { SceneManager.LoadScene(INITIAL_SCENE_NAME); }, Dialogs.DialogId.Unknown);
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(information950, fbLinkFailed950, buttonAcceptId, () => { return; }, () => { return; }, Dialogs.DialogId.Unknown);
            Debug.LogError("Backend Error [" + response.Code + "] : " + response.Text + " (" + response.Content + ")", this);
        }
    }

    #endregion //Button Callbacks

    #region Private

    private void OnImagePicked(Texture2D avatar, PickImageFinishReason finishReason)
    {
        if (avatar != null)
        {
            Singleton<Cache>.Instance.UserSetAvatar(avatar, null);
        }
        else
        {
            if (finishReason == PickImageFinishReason.Invalid)
            {
                string message = Singleton<Configuration>.Instance.Localization.GetText(NOT_VALID_IMAGE);
                Singleton<Notifications>.Instance.ShowNotification(message);
            }
        }
    }

    private void OnUserRemoved(BackendResponse response, bool success)
    {
        if (success)
        {
            SceneManager.LoadScene(LoadingScene);
        }
    }

    #endregion

    #region Callbacks

    private void OnUserChanged(User user)
    {
        UsernameInputField.text = user.Name;

        // The toggle is only set when it differs, which avoids raising
        // OnNotificationsToggleChanged and sending an unchanged value back to Cache.
        if (NotificationsToggle.isOn != user.NotificationsEnabled)
        {
            NotificationsToggle.isOn = mUser.NotificationsEnabled;
        }

        // Only an actual language change re-selects a toggle. That selection raises
        // OnLanguageToggleChanged, which sees the language equals mCurrentLanguage and sends
        // nothing.
        if (user.Language != mCurrentLanguage)
        {
            mCurrentLanguage = user.Language;
            SelectLanguageToggle(mCurrentLanguage);
        }
    }

    private void OnUsernameSet(string name)
    {
        // Clearing the flag lets Update switch the focus manager again the next time the field
        // gains focus.
        mEditingName = false;

        // An unchanged name makes no Cache call.
        if (name != Singleton<Cache>.Instance.User.Name)
        {
            Singleton<Cache>.Instance.UserSetName(name, OnNameChanged);
        }
    }

    private void OnNameChanged(BackendResponse response, string name)
    {
        // Only the taken-name error is shown to the user; other outcomes are silent here.
        if (response.Status == ResponseStatus.KO && response.Code == BackendResponse.USERNAME_EXISTS_ERROR)
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(title905Id, description905Id, buttonAcceptId, () => { return; }, () => { return; }, Dialogs.DialogId.Unknown);
        }
    }

    private void OnNotificationsToggleChanged(bool enabled)
    {
        Singleton<Cache>.Instance.UserEnableNotifications(enabled, null);
    }

    private void OnAudioToggleChanged(bool enabled)
    {
        Singleton<Settings>.Instance.AudioEnabled = enabled;
    }

    private void OnLanguageToggleChanged(bool enabled)
    {
        // Toggles turning off also call this, so only a toggle turning on is handled. The handler
        // only receives a bool, so the group's active toggles are searched to find which language
        // is on.
        if (enabled)
        {
            IEnumerable<Toggle> toggles = LanguageToggleGroup.ActiveToggles();

            foreach (var toggle in toggles)
            {
                if (toggle.isOn)
                {
                    string language = toggle.GetComponent<LanguageToggle>().LanguageCode;
                    // Reselecting the current language sends nothing; otherwise Cache stores the
                    // new language and OnLanguageChanged loads the loading scene.
                    if (language != mCurrentLanguage)
                    {
                        Singleton<Cache>.Instance.UserSetLanguage(language, OnLanguageChanged);
                    }
                    break;
                }
            }
        }
    }

    private void OnLanguageChanged(BackendResponse response, string newLanguage)
    {
        // A null or empty returned language leaves the scene as it is.
        if (!string.IsNullOrEmpty(newLanguage))
        {
            SceneManager.LoadScene(LoadingScene);
        }
    }

    private void SelectLanguageToggle(string languageCode)
    {
        // En vez de usar el LanguageToggleGroup.ActiveToggle que nos puede devolver una lista de toggles
        // activos, usamos nuestra lista interna de toggles, buscamos el que tenga el código de lanugage 
        // indicado y lo activamos causando un evento de cambio y activando el toggle group por completo.
        bool found = false;
        // The loop stops at the first toggle with a matching code. With no match, nothing is
        // switched on, and after the SetAllTogglesOff in TryInitialize the group stays all off.
        for (int i = 0; !found && i < mLanguages.Count; ++i)
        {
            if (mLanguages[i].LanguageCode == languageCode)
            {
                mLanguages[i].GetComponent<Toggle>().isOn = true;
                found = true;
            }
        }
    }

    #endregion

    #region Inner Functions

    private void Init(User user)
    {
        // Drawing before subscribing shows the current values at once; OnDestroy removes the
        // handler.
        OnUserChanged(user);

        user.OnUserChanged += OnUserChanged;
    }

    #endregion
}
