/*
 * Describes the request that moves one building to a new tile. The constructor keeps the user id,
 * the building id and the target tile; Build writes them into a new JSON object under the short
 * keys uid, bid, x and y; HandleContent reads the moved Building from the "building" node of the
 * reply content.
 */
using SimpleJSON;

// BuildingMoveBuilder deals with:
//      - Moving a building to another tile.

public class BuildingMoveBuilder : JSONBuilder<Building>
{
	public static readonly string RELATIVE_URL = "/build/move";

	private static readonly string USER_ID = "uid";
	private static readonly string BUILDING_ID = "bid";
	private static readonly string BUILDING_X = "x";
	private static readonly string BUILDING_Y = "y";
	private static readonly string BUILDING = "building";

	#region Helper

	private string userID;
	private int buildingID;
	private int2 newPosition;

	public BuildingMoveBuilder(string userID, int buildingID, int2 newPosition)
	{
		this.userID = userID;
		this.buildingID = buildingID;
		this.newPosition = newPosition;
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
		jsonObject[BUILDING_ID].AsInt = buildingID;
		// The tile goes as two separate integer fields, not as one pair value.
		jsonObject[BUILDING_X].AsInt = newPosition.x;
		jsonObject[BUILDING_Y].AsInt = newPosition.y;

		return jsonObject;
	}

	public override Building HandleContent(JSONNode content)
	{
		// JSONConstructor.Building turns that node into a Building.
		return JSONConstructor.Building(content[BUILDING]);
	}

	#endregion
}
