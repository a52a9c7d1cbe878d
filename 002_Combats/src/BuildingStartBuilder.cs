/*
 * Describes the request that starts a construction or an upgrade. The constructor keeps every
 * argument as given. Build copies them into a new JSON object under short keys: strings for the
 * user and the type, integers for the ids, tile, level and time, and booleans for the two flags.
 * HandleContent reads the resulting Building from the "building" node of the reply content.
 */
using SimpleJSON;

// BuildingStartBuilder deals with:
//      - Starting a building's construction (id -1 for a new one) or upgrade to a level.

public class BuildingStartBuilder : JSONBuilder<Building>
{
	public static readonly string RELATIVE_URL = "/build/start";

	private static readonly string USER_ID = "uid";
	private static readonly string BUILDING_TYPE = "tid";
	private static readonly string BUILDING_ID = "bid";
	private static readonly string BUILDING_X = "x";
	private static readonly string BUILDING_Y = "y";
	private static readonly string LEVEL = "lvl";
	private static readonly string IMMEDIATE = "immediate";
	private static readonly string TIME = "t";
	private static readonly string PAY_WITH_SHIELDS = "pay";
	private static readonly string BUILDING = "building";

	#region Helper

	private string userID;
	private BuildingType type;
	private int buildingID;
	private int2 position;
	private int initialLevel;
	private bool immediate;
	private int constructionTime;
	private bool payWithShieldsIfNeeded;

	public BuildingStartBuilder(string userID, BuildingType type, int buildingID, int2 position, int initialLevel, bool immediate, int constructionTime, bool payWithShieldsIfNeeded)
	{
		this.userID = userID;
		this.type = type;
		this.buildingID = buildingID;
		this.position = position;
		this.initialLevel = initialLevel;
		this.immediate = immediate;
		this.constructionTime = constructionTime;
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
		// The type is sent by its enum name, the same spelling that ParseBuildingType reads back
		// with Enum.TryParse.
		jsonObject[BUILDING_TYPE] = type.ToString();
		jsonObject[BUILDING_ID].AsInt = buildingID;
		jsonObject[BUILDING_X].AsInt = position.x;
		jsonObject[BUILDING_Y].AsInt = position.y;
		jsonObject[LEVEL].AsInt = initialLevel;
		jsonObject[IMMEDIATE].AsBool = immediate;
		// The immediate flag and the construction time are both sent as given; nothing here checks
		// one against the other.
		jsonObject[TIME].AsInt = constructionTime;
		// This is only a flag saying whether shields may be spent when needed, not an amount.
		jsonObject[PAY_WITH_SHIELDS].AsBool = payWithShieldsIfNeeded;

		return jsonObject;
	}

	public override Building HandleContent(JSONNode content)
	{
		return JSONConstructor.Building(content[BUILDING]);
	}

	#endregion
}
