using SimpleJSON;

// UserSetNameBuilder deals with:
//      - Renaming the user; the server answers the name it keeps (code 4 when another user has it).

public class UserSetNameBuilder : JSONBuilder<string>
{
	public static readonly string RELATIVE_URL = "/user/set_name";

	private static readonly string USER_ID = "uid";
	private static readonly string NAME = "usn";

	#region Helper

	private string userID;
	private string newName;

	public UserSetNameBuilder(string userID, string newName)
	{
		this.userID = userID;
		this.newName = newName;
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
		jsonObject[NAME] = newName;

		return jsonObject;
	}

	public override string HandleContent(JSONNode content)
	{
		return content[NAME].Value;
	}

	#endregion
}
