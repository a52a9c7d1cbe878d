/*
 * Builds the body for RELATIVE_URL: uid, lang and dtyp at the top level, and the nine UserTags
 * values in a nested tags object, each under its own short key. The reply's content is not read,
 * and HandleContent returns true whenever it is called.
 */
using SimpleJSON;

// UserCheckBuilder deals with:
//      - Checking the user in (creating it on its first visit) with the device's facts.

public class UserCheckBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/user/check";

	/// <summary>
	/// The keys below are the exact field names written into the request body.
	/// </summary>
	private static readonly string USER_ID = "uid";
	private static readonly string LANGUAGE = "lang";
	private static readonly string DEVICE_CODE = "dtyp";
	private static readonly string TAGS = "tags";
	private static readonly string COUNTRY_CODE = "c";
	private static readonly string LANGUAGE_CODE = "l";
	private static readonly string DEVICE_TYPE = "d";
	private static readonly string DEVICE_MODEL = "m";
	private static readonly string DEVICE_MANUFACTURER = "mf";
	private static readonly string DEVICE_OS_VERSION = "r";
	private static readonly string APP_VERSION = "v";
	private static readonly string CONNECTION_TYPE = "cc";
	private static readonly string NOTIFICATION_LANGUAGE = "lnf";

	#region Helper

	private string userID;
	private string language;
	private string deviceCode;
	/// <summary>
	/// Build reads every property of this object, so it must not be null by the time Build runs.
	/// </summary>
	private UserTags userTags;

	public UserCheckBuilder(string userID, string language, string deviceCode, UserTags userTags)
	{
		this.userID = userID;
		this.language = language;
		this.deviceCode = deviceCode;
		this.userTags = userTags;
	}

	#endregion

	#region JSONBuilder Methods

	public override string RelativeURL
	{
		get { return RELATIVE_URL; }
	}

	public override JSONNode Build()
	{
		JSONNode jsonObject = new JSONClass();

		jsonObject[USER_ID] = userID;
		jsonObject[LANGUAGE] = language;
		jsonObject[DEVICE_CODE] = deviceCode;

		// tagsNode is a separate object attached under TAGS, so the device facts arrive nested one
		// level below uid.
		JSONNode tagsNode = new JSONClass();
		tagsNode[COUNTRY_CODE] = userTags.CountryCode;
		tagsNode[LANGUAGE_CODE] = userTags.LanguageCode;
		tagsNode[DEVICE_TYPE] = userTags.DeviceType;
		tagsNode[DEVICE_MODEL] = userTags.DeviceModel;
		tagsNode[DEVICE_MANUFACTURER] = userTags.DeviceManufacturer;
		tagsNode[DEVICE_OS_VERSION] = userTags.DeviceOSVersion;
		tagsNode[APP_VERSION] = userTags.AppVersion;
		tagsNode[CONNECTION_TYPE] = userTags.ConnectionType;
		tagsNode[NOTIFICATION_LANGUAGE] = userTags.NotificationLanguage;
		jsonObject[TAGS] = tagsNode;

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
