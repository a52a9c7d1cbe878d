/*
 * Builds the heal request. The body names the user and the fighter and carries the shields flag,
 * and the healed fighter is rebuilt from the answer's "player" node.
 */
using SimpleJSON;

// FighterHealBuilder deals with:
//      - Healing a fighter one point for mana (shields for the mana lacking, if allowed).

public class FighterHealBuilder : JSONBuilder<Fighter>
{
	public static readonly string RELATIVE_URL = "/players/heal";

	private static readonly string USER_ID = "uid";
	private static readonly string FIGHTER_ID = "id";
	private static readonly string PAY_WITH_SHIELDS = "pay";
	private static readonly string FIGHTER = "player";

	#region Helper

	private string userID;
	private string fighterID;
	private bool payWithShieldsIfNeeded;

	public FighterHealBuilder(string userID, string fighterID, bool payWithShieldsIfNeeded)
	{
		this.userID = userID;
		this.fighterID = fighterID;
		this.payWithShieldsIfNeeded = payWithShieldsIfNeeded;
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
		// In SimpleJSON, setting AsBool on a key that is not there adds it. So "pay" is always
		// sent as a JSON boolean, even when it is false.
		jsonObject[PAY_WITH_SHIELDS].AsBool = payWithShieldsIfNeeded;

		return jsonObject;
	}

	/// <summary>
	/// This is the same parse as FighterGetBuilder: the answer carries the fighter after the heal.
	/// </summary>
	public override Fighter HandleContent(JSONNode content)
	{
		return JSONConstructor.Fighter(content[FIGHTER]);
	}

	#endregion
}
