/*
 * Keeps a HUD panel showing the cached user's name, cup count and rank shield in step with that
 * user, and lets the player pick a new avatar or open the settings menu. Start tries to bind at
 * once and again whenever the Cache reports it is initialized. Each bind first drops the previous
 * user's and the HudController's handlers before subscribing anew, so repeated initialization does
 * not stack handlers. While bound, user changes redraw the panel, and the settings button is
 * hidden while the settings menu is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserPanelController : MonoBehaviour
{
    public RankingVisualData RankingVisuals;

    [Header("References")]
    public Text userName;
    public Text cups;
    public RawImage userAvatar;
    public Image RankShield;
    public Text RankClass;
    public Shadow RankClassShadow;
    public Button SettingsButton;
    public Button RankShieldButton;
    public Button LeaguesButton;

    public static readonly string NOT_VALID_IMAGE = "904.text.invalid.avatar";

    private User mUser;

	private void Start()
	{
		TryInitialization();
		Singleton<Cache>.Instance.OnInitialized.AddListener(TryInitialization);
	}

	private void OnDestroy()
	{
		Singleton<Cache>.Instance.OnInitialized.RemoveListener(TryInitialization);
		Unsubscribe(mUser);
	}

	public void OpenSettingsMenu()
    {
        Singleton<HudController>.Instance.OpenMenu(MenuType.Settings);
    }

    public void ChangeAvatar()
    {
        // The outcome of the pick is delivered through OnImagePicked; the remaining arguments are
        // passed to ImagePickHandler as given.
        Singleton<ImagePickHandler>.Instance.PickImage(OnImagePicked, true, true, 200);
    }

	private void OnImagePicked(Texture2D avatar, PickImageFinishReason finishReason)
	{
		// A null texture means no image came back; only the Invalid reason shows a localized
		// notice, and any other reason is silent.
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

	#region Private Methods

	private void TryInitialization()
	{
		if (Singleton<Cache>.Instance.IsInitialized)
		{
            // Handlers from any earlier user and from the HudController are removed first, so a
            // second initialization does not leave the panel subscribed twice.
            Unsubscribe(mUser);

            mUser = Singleton<Cache>.Instance.User;
            if (mUser != null)
            {
                Subscribe(mUser);
                OnUserChange(Singleton<Cache>.Instance.User);
            }
		}
    }

    private void OnUserChange(User user)
    {
        // Names longer than 12 characters are cut. A 15-character name keeps its first 12, while a
        // 5-character name gives Min(5, 12) = 5 and is shown whole, so Substring never runs past
        // the end.
        int maxLength = Mathf.Min(user.Name.Length, 12);
        userName.text = user.Name.Substring(0, maxLength);
        cups.text = user.Cups.ToString();

        // The shield sprite, the level text color and its shadow all come from RankingVisuals for
        // the same ranking class, and the level is shown through StringUtils.ArabicToRoman.
        RankShield.sprite = RankingVisuals.GetSprite(user.RankingClass);
        RankClass.text = StringUtils.ArabicToRoman(user.RankingLevel);
        RankClass.color = RankingVisuals.GetColor(user.RankingClass);
        RankClassShadow.effectColor = RankingVisuals.GetShadow(user.RankingClass);

        // Both rank-related buttons stay disabled until the user has a known ranking class.
        LeaguesButton.interactable = (user.RankingClass != RankingClass.Unknown);
        RankShieldButton.interactable = (user.RankingClass != RankingClass.Unknown);
    }

    private void OnMenuShown(HudMenu menu)
    {
        if (menu.GetMenuType() == MenuType.Settings)
        {
            SettingsButton.gameObject.SetActive(false);
        }
    }

    private void OnMenuHidden(HudMenu menu)
    {
        if (menu.GetMenuType() == MenuType.Settings)
        {
            SettingsButton.gameObject.SetActive(true);
        }
    }

    #endregion

    #region Inner methods

    private void Subscribe(User user)
    {
        user.OnUserChanged += OnUserChange;
        mUser = user;

        Singleton<HudController>.Instance.OnMenuShown += OnMenuShown;
        Singleton<HudController>.Instance.OnMenuHidden += OnMenuHidden;
        // OnMenuClosed goes to the same handler as OnMenuHidden, so the settings button reappears
        // whichever way the settings menu goes away.
        Singleton<HudController>.Instance.OnMenuClosed += OnMenuHidden;
    }

    private void Unsubscribe(User user)
    {
        if (user != null)
        {
            user.OnUserChanged -= OnUserChange;
        }

        // If called from OnDestroy, don't make any check because HudController may not exists
        if (Singleton<HudController>.Instance != null)
        {
            Singleton<HudController>.Instance.OnMenuShown -= OnMenuShown;
            Singleton<HudController>.Instance.OnMenuHidden -= OnMenuHidden;
            Singleton<HudController>.Instance.OnMenuClosed -= OnMenuHidden;
        }
    }

    #endregion
}
