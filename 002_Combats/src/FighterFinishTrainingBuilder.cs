/*
 * Builds the request that finishes a fighter's training at once. The body carries the user and
 * fighter ids under "uid" and "id", and the answer's whole content is passed to
 * JSONConstructor.FighterTransaction.
 */
using SimpleJSON;

// FighterFinishTrainingBuilder deals with:
//      - Finishing a fighter's training now, for shields.

public class FighterFinishTrainingBuilder : JSONBuilder<FighterTransaction>
{
	public static readonly string RELATIVE_URL = "/players/finish";

	private static readonly string USER_ID = "uid";
	private static readonly string FIGHTER_ID = "id";

	#region Helper

	private string userID;
	private string fighterID;

	public FighterFinishTrainingBuilder(string userID, string fighterID)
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
	/// The fighter builders read only the "player" node, but here the whole content goes to the
	/// constructor.
	/// </summary>
	public override FighterTransaction HandleContent(JSONNode content)
	{
		return JSONConstructor.FighterTransaction(content);
	}

	#endregion
}
