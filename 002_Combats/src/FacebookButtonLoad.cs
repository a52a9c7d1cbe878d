/*
 * Sets up the Facebook login button from the cached user's link state. A linked account gets a
 * disabled button, the completed-login text and hidden reward children. Otherwise the button is
 * enabled with the plain login text. Init must be called to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookButtonLoad : MonoBehaviour
{
    static readonly string fbLoginComplete950 = "950.text.login.complete";
    static readonly string fbLogin950 = "950.text.login";

    public Button button;
    public Text buttonText;
    public void Init()
    {
        if (Singleton<Cache>.Instance.User.IsFacebookLinked)
        {
            button.interactable = false;

            buttonText.text = Configuration.Instance.Localization.GetText(fbLoginComplete950);

            button.transform.FindChild("Reward_text").gameObject.SetActive(false);
            button.transform.FindChild("Reward_icon").gameObject.SetActive(false);
        }
        else
        {
            button.interactable = true;

            buttonText.text = Configuration.Instance.Localization.GetText(fbLogin950);
        }
    }
}
