/*
 * Builds the debug request that deletes a user, sending only the user's ID under "uid".
 */
using SimpleJSON;

// DebugDeleteUserBuilder deals with:
//      - Deleting the user (a debug tool).

public class DebugDeleteUserBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/debug/delete_user";

	private static readonly string USER_ID = "uid";

	#region Helper

	private string userID;

	public DebugDeleteUserBuilder(string userID)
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

	/// <summary>
	/// The content is not read: any answer that reaches here counts as success.
	/// </summary>
	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
