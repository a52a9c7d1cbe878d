/*
 * Sends uid and the enabled flag to RELATIVE_URL; the flag is written with AsBool, so it goes out
 * as a JSON boolean rather than as text. The reply's content is not read, and HandleContent
 * returns true.
 */
using SimpleJSON;

// UserEnableNotificationsBuilder deals with:
//      - Turning the user's push notifications on or off.

public class UserEnableNotificationsBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/user/enable_notifications";

	private static readonly string USER_ID = "uid";
	private static readonly string NOTIFICATIONS_ENABLED = "enabled";

	#region Helper

	private string userID;
	/// <summary>
	/// Copied into the body unchanged: true for notifications on, false for off.
	/// </summary>
	private bool enable;

	public UserEnableNotificationsBuilder(string userID, bool enable)
	{
		this.userID = userID;
		this.enable = enable;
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
		jsonObject[NOTIFICATIONS_ENABLED].AsBool = enable;

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
