/*
 * Builds the request for a user's data: Build puts the id given to the constructor under "uid" in
 * a new JSON object, and HandleContent turns the reply's content into UserData through
 * JSONConstructor.
 */
using SimpleJSON;

// UserViewBuilder deals with:
//      - Retrieving the user's village: buildings, team, missions, battles, tutorial and promo.

public class UserViewBuilder : JSONBuilder<UserData>
{
	public static readonly string RELATIVE_URL = "/user/view";

	private static readonly string USER_ID = "uid";

	#region Helper

	private string userID;

	public UserViewBuilder(string userID)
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
		// A fresh object on each call, so every request carries only the one field.
		JSONNode jsonObject = new JSONClass();

		jsonObject[USER_ID] = userID;

		return jsonObject;
	}

	public override UserData HandleContent(JSONNode content)
	{
		return JSONConstructor.ConstructUserData(content);
	}

	#endregion
}
