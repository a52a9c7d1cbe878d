/*
 * Request builder that completes a building's construction. Build sends the user and building IDs,
 * and HandleContent turns the reply's content node into a BuildingTransaction through
 * JSONConstructor.
 */
using SimpleJSON;

public class BuildingFinishConstructionBuilder : JSONBuilder<BuildingTransaction> {
    public static readonly string RELATIVE_URL = "/build/finish";

    public override string RelativeURL {
        get {
            return RELATIVE_URL;
        }
    }

    private static readonly string USER_ID = "uid";
    private static readonly string BUILDING_ID = "bid";

    private static string TIMESTAMP = "t";

    private string userID;
    private int buildingID;

    public BuildingFinishConstructionBuilder(string userID, int buildingID) {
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
    /// Called by Backend only for OK replies; on KO the caller receives null instead of a
    /// transaction.
    /// </summary>
    public override BuildingTransaction HandleContent(JSONNode content) {
        var transaction = JSONConstructor.BuildingTransaction(content);
        return transaction;
    }
}
