/*
 * Request builder that fetches one building. Build sends the user ID and building ID, and the
 * reply's content holds a buildings array.
 */
using SimpleJSON;

public class BuildingGetBuilder : JSONBuilder<Building> {
    public static readonly string RELATIVE_URL = "/build/get";

    public override string RelativeURL {
        get {
            return RELATIVE_URL;
        }
    }

	private static string USER_ID 			= "uid";
	private static string BUILDING_ID 		= "bid";
	private static string BUILDINGS 		= "buildings";

    private string userID;
    private int buildingID;

	public BuildingGetBuilder(string userID, int buildingID) {
        this.userID = userID;
        this.buildingID = buildingID;
    }

    public override JSONNode Build() {
		JSONNode json = new JSONClass();
			json[USER_ID] = userID;
			json[BUILDING_ID].AsInt = buildingID;
		return json;
    }

    /// <summary>
    /// Only the first element of the BUILDINGS array becomes the Building, and any further entries
    /// are ignored.
    /// </summary>
    public override Building HandleContent(JSONNode content) {
        var building = JSONConstructor.Building(content[BUILDINGS][0]);
        return building;
    }
}
