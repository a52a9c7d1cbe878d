/*
 * Builds the line-up request. The formation is always sent under "str", as Team.FormationToString
 * writes it, and the fighters' places go in a "pl" array only when a list is given.
 */
using System.Collections.Generic;
using SimpleJSON;

// FighterSetLineupBuilder deals with:
//      - Setting the team's formation and, when given, the places of some fighters.

public class FighterSetLineupBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/players/lineup";

	private static readonly string USER_ID = "uid";
	private static readonly string FORMATION = "str";
	private static readonly string FIGHTERS_LIST = "pl";
	private static readonly string FIGHTER_ID = "id";
	private static readonly string POSITION = "pos";
	private static readonly string IS_LINED_UP = "lnp";

	#region Helper

	private string userID;
	private Formation formation;
	private List<LineUp> fightersLinedUp;

	public FighterSetLineupBuilder(string userID, Formation formation, List<LineUp> fightersLinedUp)
	{
		this.userID = userID;
		this.formation = formation;
		this.fightersLinedUp = fightersLinedUp;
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
		jsonObject[FORMATION] = Team.FormationToString(formation);

		// A null list sends the formation alone, while an empty list still sends "pl" as an empty
		// array.
		if (fightersLinedUp != null)
		{
			JSONArray fightersNode = new JSONArray();
			for (int i = 0; i < fightersLinedUp.Count; i++)
			{
				// Each entry keeps the list's order and holds the fighter's id, its position as a
				// number and whether it is lined up, as in {"id": the fighter's id, "pos": 2,
				// "lnp": true}.
				JSONNode fighterNode = new JSONClass();
				fighterNode[FIGHTER_ID] = fightersLinedUp[i].Fighter.ID;
				fighterNode[POSITION].AsInt = fightersLinedUp[i].Position;
				fighterNode[IS_LINED_UP].AsBool = fightersLinedUp[i].IsLinedUp;
				fightersNode.Add(fighterNode);
			}
			jsonObject[FIGHTERS_LIST] = fightersNode;
		}

		return jsonObject;
	}

	/// <summary>
	/// The content is ignored and the result is always true.
	/// </summary>
	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
