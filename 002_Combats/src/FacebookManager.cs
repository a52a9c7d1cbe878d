/*
 * Keeps a single persistent object that wraps Facebook SDK initialisation, login and logout. It
 * caches the login state and raises OnLoggingChange each time that cached flag is set. Init must
 * run before login, because the flag is only filled from the SDK after initialisation completes.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    private static FacebookManager _instance;

    private bool _isLoggedIn;
    public FacebookLoginNotificationEvent OnLoggingChange;

    public static FacebookManager Instance
    {
        get
        {
            // AddComponent runs Awake at once, and Awake assigns _instance, so the return below is
            // not null.
            if (_instance == null)
            {
                GameObject g = new GameObject("FB_Manager");
                g.AddComponent<FacebookManager>();
            }
            return _instance;
        }
    }

    public bool IsLoggedIn
    {
        get
        {
            return _isLoggedIn;
        }
        // This notifies on every assignment, even when the value is unchanged, so each Init and
        // each login callback raises the event.
        private set
        {
            _isLoggedIn = value;
            if (OnLoggingChange != null)
            {
                OnLoggingChange(_isLoggedIn);
            }
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }

    /// <summary>
    /// 在Awake中运行比较好
    /// </summary>
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            // Initialisation is asynchronous, so the flag is set only in this callback once the
            // SDK is ready.
            FB.Init(() =>
            {
                IsLoggedIn = FB.IsLoggedIn;
            });
        }
        else
        {
            IsLoggedIn = FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// 登陆处理
    /// </summary>
    public void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> loginCallback = null)
    {
        if (!IsLoggedIn)
        {
            // The cached flag gates this call. The callback refreshes it from the SDK before
            // forwarding the result, even when the login fails or is cancelled.
            FB.LogInWithReadPermissions(permissions, result =>
            {
                IsLoggedIn = FB.IsLoggedIn;
                if (loginCallback != null)
                {
                    loginCallback(result);
                }
            });
        }
        else
        {
            Debug.LogError("Facebook is already logged in !");
        }
    }

    public void LogOut()
    {
        // This checks the SDK's own state rather than the cached flag.
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            IsLoggedIn = FB.IsLoggedIn;
        }
        else
        {
            Debug.LogError("Facebook is already logged out!");
        }
    }
}
