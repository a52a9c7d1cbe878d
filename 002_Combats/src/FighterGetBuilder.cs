/*
 * Builds the request that reads one fighter. The body names the user and the fighter, and the
 * fighter is built from the answer's "player" node.
 */
using SimpleJSON;

// FighterGetBuilder deals with:
//      - Retrieving one of the user's fighters.

public class FighterGetBuilder : JSONBuilder<Fighter>
{
	public static readonly string RELATIVE_URL = "/players/view";

	private static readonly string USER_ID = "uid";
	private static readonly string FIGHTER_ID = "id";
	private static readonly string FIGHTER = "player";

	#region Helper

	private string userID;
	private string fighterID;

	public FighterGetBuilder(string userID, string fighterID)
	{
		this.userID = userID;
		this.fighterID = fighterID;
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
		jsonObject[FIGHTER_ID] = fighterID;

		return jsonObject;
	}

	/// <summary>
	/// Only the "player" node of the content is read, so any other fields in the answer are dropped
	/// here.
	/// </summary>
	public override Fighter HandleContent(JSONNode content)
	{
		return JSONConstructor.Fighter(content[FIGHTER]);
	}

	#endregion
}
