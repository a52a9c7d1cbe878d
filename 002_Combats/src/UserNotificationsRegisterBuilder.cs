/*
 * Posts uid and the notifications id to RELATIVE_URL, ignores the reply's content and returns
 * true.
 */
using SimpleJSON;

// UserNotificationsRegisterBuilder deals with:
//      - Registering the device's push-notifications id.

public class UserNotificationsRegisterBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/user/register_notifications";

	private static readonly string USER_ID = "uid";
	/// <summary>
	/// This is the same did key that UserSaveBuilder uses for NotificationsID inside its ntf
	/// object, next to the enabled flag; here it sits at the top level beside uid.
	/// </summary>
	private static readonly string NOTIFICATIONS_ID = "did";

	#region Helper

	private string userID;
	private string notificationsID;

	public UserNotificationsRegisterBuilder(string userID, string notificationsID)
	{
		this.userID = userID;
		this.notificationsID = notificationsID;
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
		jsonObject[NOTIFICATIONS_ID] = notificationsID;

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
