/*
 * Posts uid and the new language under lg, then returns the lg field read from the reply's
 * content, so the result comes from the server's answer and not from newLanguage.
 */
using SimpleJSON;

// UserSetLanguageBuilder deals with:
//      - Changing the user's language; the server answers the language it keeps.

public class UserSetLanguageBuilder : JSONBuilder<string>
{
	public static readonly string RELATIVE_URL = "/user/set_language";

	private static readonly string USER_ID = "uid";
	/// <summary>
	/// The request and the reply use this same key, and it is also the key UserSaveBuilder uses for
	/// the language.
	/// </summary>
	private static readonly string LANGUAGE = "lg";

	#region Helper

	private string userID;
	private string newLanguage;

	public UserSetLanguageBuilder(string userID, string newLanguage)
	{
		this.userID = userID;
		this.newLanguage = newLanguage;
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
		jsonObject[LANGUAGE] = newLanguage;

		return jsonObject;
	}

	public override string HandleContent(JSONNode content)
	{
		return content[LANGUAGE].Value;
	}

	#endregion
}
