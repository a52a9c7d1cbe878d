/*
 * Request builder that asks the server to destroy one building, identified by user ID and building
 * ID; the result is only a success flag.
 */
using SimpleJSON;

public class BuildingDestroyBuilder : JSONBuilder<bool> {
    public static readonly string RELATIVE_URL = "/build/destroy";

    public override string RelativeURL {
        get {
            return RELATIVE_URL;
        }
    }

    private static readonly string USER_ID = "uid";
    private static readonly string BUILDING_ID = "bid";

    private string userID;
    private int buildingID;

    public BuildingDestroyBuilder(string userID, int buildingID) {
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
    /// Content is ignored. Backend reaches this only on an OK reply, and failures give the caller
    /// default false.
    /// </summary>
    public override bool HandleContent(JSONNode content) {
        return true;
    }
}
