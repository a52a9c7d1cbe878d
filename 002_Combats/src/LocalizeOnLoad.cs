/*
 * Puts the localized string for localizationID into the sibling Text when the configuration is
 * ready. If enabled, it also follows the cached user's language and re-localizes only when that
 * language changes. The user it subscribed to is kept in mUser, so OnDestroy unsubscribes from
 * that same object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AfterConfigCache))]
public class LocalizeOnLoad : MonoBehaviour
{
	public string localizationID;

	public bool localizeOnLanguageChange = true;

	private Text mText;

	private AfterConfigCache mConfigCache;

	private User mUser;

	private string mLastLanguage;

	private void Awake()
	{
		mText = GetComponent<Text>();
	}

	private void Start()
	{
		TryToInit();
	}

	private void OnDestroy()
	{
		if (mUser != null)
		{
			Unsubscribe(mUser);
		}
	}

	private void Localize()
	{
		mText.text = Singleton<Configuration>.Instance.Localization.GetText(localizationID);
	}

	private void OnUserChanged(User user)
	{
		// mLastLanguage starts as null, so the first change event re-localizes unless Language is
		// also null.
		if (user.Language != mLastLanguage)
		{
			Localize();
			mLastLanguage = user.Language;
		}
	}

	public void TryToInit()
	{
		mUser = null;
		if (Singleton<Configuration>.Instance.IsInitialized)
		{
			Localize();
		}
		if (localizeOnLanguageChange && Singleton<Cache>.Instance.IsInitialized)
		{
			mUser = Singleton<Cache>.Instance.User;
			Subscribe(Singleton<Cache>.Instance.User);
		}
	}

	private void Subscribe(User user)
	{
		user.OnUserChanged += OnUserChanged;
	}

	private void Unsubscribe(User user)
	{
		user.OnUserChanged -= OnUserChanged;
	}
}
