/*
 * Posts uid and the new name under ctn, then returns the ctn field read from the reply's content,
 * so the result comes from the server's answer and not from newCityName.
 */
using SimpleJSON;

// UserSetCityNameBuilder deals with:
//      - Renaming the user's city; the server answers the name it keeps.

public class UserSetCityNameBuilder : JSONBuilder<string>
{
	public static readonly string RELATIVE_URL = "/user/set_city_name";

	private static readonly string USER_ID = "uid";
	/// <summary>
	/// The request and the reply use this same key, and it is also the key UserSaveBuilder uses for
	/// the city.
	/// </summary>
	private static readonly string CITY_NAME = "ctn";

	#region Helper

	private string userID;
	private string newCityName;

	public UserSetCityNameBuilder(string userID, string newCityName)
	{
		this.userID = userID;
		this.newCityName = newCityName;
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
		jsonObject[CITY_NAME] = newCityName;

		return jsonObject;
	}

	public override string HandleContent(JSONNode content)
	{
		return content[CITY_NAME].Value;
	}

	#endregion
}
