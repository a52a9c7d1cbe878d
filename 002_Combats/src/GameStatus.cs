/// <summary>
/// Wrapper for the information provided about the status of the game.
/// </summary>
public class GameStatus
{
    private bool mEnabled;
    private string mMinimumVersion;
    private string miOsMinimumVersion;
    private bool mBanned;
    private string mIOsUrl;
    private string mAndroidUrl;
    
    private string mEnabledTitle;
    private string mEnabledMessage;
    private string mEnabledButton;

    private string mBannedTitle;
    private string mBannedMessage;
    private string mBannedButton;

    private string mVersionTitle;
    private string mVersionMessage;
    private string mVersionButton;

    /// <summary>
    /// Instantiates a game status instance.
    /// </summary>
    /// <param name="enabled">If <c>true</c> the game is enabled.</param>
    /// <param name="minimumVersion">Minimum version of the game allowed by the back-end.</param>
    /// <param name="iosMinimumVersion">Minimum iOS version of the game allowed by the back-end.</param>
    /// <param name="banned">If <c>true</c> the player has been banned.</param>
    /// <param name="iOsUrl">URL to the App Store.</param>
    /// <param name="androidUrl">URL to the Play Store.</param>
    /// <param name="enabledTitle">Title of the message displayed when the game is disabled.</param>
    /// <param name="enabledMessage">Message displayed when the game is disabled.</param>
    /// <param name="enabledButton">Text of the button of the message displayed when the game is disabled.</param>
    /// <param name="bannedTitle">Title of the message displayed when the player is banned.</param>
    /// <param name="bannedMessage">Message displayed when the player is banned.</param>
    /// <param name="bannedButton">Text of the button of the message displayed when the player is banned.</param>
    /// <param name="versionTitle">Title of the message displayed when the version is obsolete.</param>
    /// <param name="versionMessage">Message displayed when the version is obsolete.</param>
    /// <param name="versionButton">Text of the button of the message displayed when the version is obsolete.</param>
    public GameStatus(bool enabled,
        string minimumVersion,
        string iosMinimumVersion,
        bool banned,
        string iOsUrl,
        string androidUrl,
        string enabledTitle,
        string enabledMessage,
        string enabledButton,
        string bannedTitle,
        string bannedMessage,
        string bannedButton,
        string versionTitle,
        string versionMessage,
        string versionButton)
    {
        mEnabled = enabled;
        mMinimumVersion = minimumVersion;
        miOsMinimumVersion = iosMinimumVersion;
        mBanned = banned;
        mIOsUrl = iOsUrl;
        mAndroidUrl = androidUrl;
        mEnabledTitle = enabledTitle;
        mEnabledMessage = enabledMessage;
        mEnabledButton = enabledButton;
        mBannedTitle = bannedTitle;
        mBannedMessage = bannedMessage;
        mBannedButton = bannedButton;
        mVersionTitle = versionTitle;
        mVersionMessage = versionMessage;
        mVersionButton = versionButton;
    }

    /// <summary>
    /// Gets a value indicating whether the game is enabled.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return mEnabled;
        }
    }

    /// <summary>
    /// Gets the minimum version allowed by the back-end.
    /// </summary>
    public string MinimumVersion
    {
        get
        {
            return mMinimumVersion;
        }
    }

    /// <summary>
    /// Gets the minimum iOS version allowed by the back-end.
    /// </summary>
    public string iOsMinimumVersion
    {
        get
        {
            return miOsMinimumVersion;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the player is banned.
    /// </summary>
    public bool Banned
    {
        get
        {
            return mBanned;
        }
    }

    /// <summary>
    /// Gets the URL of the App Store.
    /// </summary>
    public string iOsUrl
    {
        get
        {
            return mIOsUrl;
        }
    }

    /// <summary>
    /// Gets the URL of the Play Store.
    /// </summary>
    public string AndroidUrl
    {
        get
        {
            return mAndroidUrl;
        }
    }

    /// <summary>
    /// Gets the title of the message displayed when 
    /// the game is disabled.
    /// </summary>
    public string EnabledTitle
    {
        get
        {
            return mEnabledTitle;
        }
    }

    /// <summary>
    /// Gets the message displayed when the game is disabled.
    /// </summary>
    public string EnabledMessage
    {
        get
        {
            return mEnabledMessage;
        }
    }

    /// <summary>
    /// Gets the text of the button of the message displayed when the game is disabled.
    /// </summary>
    public string EnabledButton
    {
        get
        {
            return mEnabledButton;
        }
    }

    /// <summary>
    /// Gets the title of the message displayed when the player is banned.
    /// </summary>
    public string BannedTitle
    {
        get
        {
            return mBannedTitle;
        }
    }

    /// <summary>
    /// Gets the message displayed when the player is banned.
    /// </summary>
    public string BannedMessage
    {
        get
        {
            return mBannedMessage;
        }
    }

    /// <summary>
    /// Gets the text of the button of the message displayed when the player is banned.
    /// </summary>
    public string BannedButton
    {
        get
        {
            return mBannedButton;
        }
    }

    /// <summary>
    /// Gets the title of the message displayed when the version is obsolete.
    /// </summary>
    public string VersionTitle
    {
        get
        {
            return mVersionTitle;
        }
    }

    /// <summary>
    /// Gets the message displayed when the version is obsolete.
    /// </summary>
    public string VersionMessage
    {
        get
        {
            return mVersionMessage;
        }
    }

    /// <summary>
    /// Gets the text of the button of the message displayed when the version is obsolete.
    /// </summary>
    public string VersionButton
    {
        get
        {
            return mVersionButton;
        }
    }
}
