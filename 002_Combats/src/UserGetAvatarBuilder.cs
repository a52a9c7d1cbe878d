using UnityEngine;
using SimpleJSON;

// UserGetAvatarBuilder deals with:
//      - Downloading the avatar of the user, or of an opponent (then the id is sent as the opponent's).

public class UserGetAvatarBuilder : JSONBuilder<Texture2D>
{
	public static readonly string RELATIVE_URL = "/user/get_avatar";

	private static readonly string USER_ID = "uid";
	private static readonly string OPPONENT_ID = "oid";

	#region Helper

	private string userID;
	private bool isOpponentID;

	public UserGetAvatarBuilder(string userID, bool isOpponentID)
	{
		this.userID = userID;
		this.isOpponentID = isOpponentID;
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

		jsonObject[isOpponentID ? OPPONENT_ID : USER_ID] = userID;

		return jsonObject;
	}

	public override Texture2D HandleContent(JSONNode content)
	{
		return JSONConstructor.GetAvatar(content);
	}

	#endregion
}
