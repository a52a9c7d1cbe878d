/*
 * Opens a mailto link to the configured address, with a localized subject filled in with the
 * user's device ID and language.
 */
using MiniJSON;
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;

public class SendEmailOnEvent : MonoBehaviour
{
    public string email;
    public string subjectLocalizationID;

    public void SendEmail()
    {
        StringBuilder stringBuilder = new StringBuilder();

        var user = Cache.Instance.User;
        var subject = EscapeURL(Configuration.Instance.Localization.GetText(subjectLocalizationID, new object[] { user.DeviceID, user.Language }));
        stringBuilder.AppendFormat("mailto:{0}?subject={1}", email, subject);

        Application.OpenURL(stringBuilder.ToString());
    }

    string EscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
