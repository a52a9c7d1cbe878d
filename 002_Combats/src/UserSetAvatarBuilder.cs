/*
 * Posts uid and the avatar text to RELATIVE_URL, then passes the reply's content to
 * JSONConstructor.GetAvatar, whose Texture2D is the result.
 */
using UnityEngine;
using SimpleJSON;

// UserSetAvatarBuilder deals with:
//      - Uploading the user's avatar, a base64 PNG; the server answers the avatar it keeps.

public class UserSetAvatarBuilder : JSONBuilder<Texture2D>
{
	public static readonly string RELATIVE_URL = "/user/set_avatar";

	private static readonly string USER_ID = "uid";
	private static readonly string AVATAR = "avatar";

	#region Helper

	private string userID;
	private string avatarString;

	/// <summary>
	/// The constructor only reads avatarString and never assigns to it, so the caller's variable
	/// keeps its value; Build sends the string as it was stored.
	/// </summary>
	public UserSetAvatarBuilder(string userID, ref string avatarString)
	{
		this.userID = userID;
		this.avatarString = avatarString;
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
		jsonObject[AVATAR] = avatarString;

		return jsonObject;
	}

	public override Texture2D HandleContent(JSONNode content)
	{
		return JSONConstructor.GetAvatar(content);
	}

	#endregion
}
