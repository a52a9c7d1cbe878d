using SimpleJSON;

// GameStatusGetBuilder deals with:
//      - Retrieving whether the game is open to the user and the least app version.

public class GameStatusGetBuilder : JSONBuilder<GameStatus>
{
	public static readonly string RELATIVE_URL = "/status/get";

	private static readonly string USER_ID = "uid";

	#region Helper

	private string userID;

	public GameStatusGetBuilder(string userID)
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

	public override GameStatus HandleContent(JSONNode content)
	{
		return JSONConstructor.GameStatus(content);
	}

	#endregion
}
