/*
 * Posts only the uid to RELATIVE_URL and hands the whole reply content to
 * JSONConstructor.ConstructUser, whose User becomes the result; this class reads no field of the
 * reply itself.
 */
using SimpleJSON;

// UserGetBuilder deals with:
//      - Retrieving the user's account.

public class UserGetBuilder : JSONBuilder<User>
{
	public static readonly string RELATIVE_URL = "/user/get";

	private static readonly string USER_ID = "uid";

	#region Helper

	private string userID;

	public UserGetBuilder(string userID)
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

	public override User HandleContent(JSONNode content)
	{
		return JSONConstructor.ConstructUser(content);
	}

	#endregion
}
