/*
 * Sample component that initialises the Facebook wrapper on wake and listens for its login-state
 * changes, logging each one. It can also request login with the public_profile permission.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManagerTest : MonoBehaviour {

    /// <summary>
    /// Init runs before the handler is attached. If the SDK is already initialised, Init's
    /// synchronous notification fires before the subscription and is not seen here.
    /// </summary>
    void Awake()
    {
        //初始化
        FacebookManager.Instance.Init();

        //在FacebookManager中定义的登陆状态事件
        FacebookManager.Instance.OnLoggingChange += OnLoggingChange;
    }

    void OnDestroy()
    {
        FacebookManager.Instance.OnLoggingChange -= OnLoggingChange;
    }

    public void FacebookLogin()
    {
        List<string> permission = new List<string>();
        //public_profile obtains default user profile information.
        permission.Add("public_profile");

        FacebookManager.Instance.LogInWithReadPermissions(permission, AuthCallBack);
    }

    //这是登陆之后回调方法
    private void AuthCallBack(ILoginResult result)
    {
        // A non-null Error means failure. Otherwise the cached flag, already refreshed before this
        // callback, tells whether the login succeeded.
        if (result.Error != null)
        {
            //Login失败！
        }
        else if (FacebookManager.Instance.IsLoggedIn)
        {
            //Login成功分支

        }
    }

    /// <summary>
    /// 登陆状态改变之时,我们可以执行一些回调方法！
    /// </summary>
    private void OnLoggingChange(bool isLoggedIn)
    {
        if (isLoggedIn)
        {
            //loggin分支
            Debug.LogError("Logged in !");
        }
        else
        {
            Debug.LogError("Logged out !");
        }
    }

}
