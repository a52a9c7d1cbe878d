/*
 * Posts a body holding only uid to RELATIVE_URL, the same shape UserGetBuilder sends; the reply's
 * content is ignored and HandleContent returns true, so the result carries no information from the
 * server.
 */
using SimpleJSON;

// UserInAttackBuilder deals with:
//      - Telling the server that the user is attacking.

public class UserInAttackBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/user/in_attack";

	private static readonly string USER_ID = "uid";

	#region Helper

	private string userID;

	public UserInAttackBuilder(string userID)
	{
		this.userID = userID;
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

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
