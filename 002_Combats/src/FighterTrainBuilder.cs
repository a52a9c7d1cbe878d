/*
 * Builds the request that starts training one attribute. The body names the user and the fighter,
 * spells the attribute as TrainPlayers.AttributeToString gives it, and carries the shields flag;
 * the fighter in training comes back in the answer's "player" node.
 */
using SimpleJSON;

// FighterTrainBuilder deals with:
//      - Starting the training of a fighter's attribute for mana (shields for the mana lacking, if allowed).

public class FighterTrainBuilder : JSONBuilder<Fighter>
{
	public static readonly string RELATIVE_URL = "/players/train";

	private static readonly string USER_ID = "uid";
	private static readonly string FIGHTER_ID = "id";
	private static readonly string ATTRIBUTE_TRAINING = "tr";
	private static readonly string PAY_WITH_SHIELDS = "pay";
	private static readonly string FIGHTER = "player";

	#region Helper

	private string userID;
	private string fighterID;
	private Attribute attribute;
	private bool payWithShieldsIfNeeded;

	public FighterTrainBuilder(string userID, string fighterID, Attribute attribute, bool payWithShieldsIfNeeded)
	{
		this.userID = userID;
		this.fighterID = fighterID;
		this.attribute = attribute;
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
		// The attribute enum is sent under "tr" as its string form, not as a number.
		jsonObject[ATTRIBUTE_TRAINING] = TrainPlayers.AttributeToString(attribute);
		// Setting AsBool adds "pay" as a JSON boolean, so the flag is sent even when it is false.
		jsonObject[PAY_WITH_SHIELDS].AsBool = payWithShieldsIfNeeded;

		return jsonObject;
	}

	public override Fighter HandleContent(JSONNode content)
	{
		return JSONConstructor.Fighter(content[FIGHTER]);
	}

	#endregion
}
