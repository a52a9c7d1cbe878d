/*
 * Request builder for buying constructors: Build sends the user ID and the amount under short keys
 * to RELATIVE_URL.
 */
using SimpleJSON;

public class BuildingBuyConstructorBuilder : JSONBuilder<bool> {
    public static readonly string RELATIVE_URL = "/build/buy_constructor";

    public override string RelativeURL {
        get {
            return RELATIVE_URL;
        }
    }

    private static readonly string USER_ID = "uid";
    private static readonly string AMOUNT = "cnt";
    private string userID;
    private int amount;

    public BuildingBuyConstructorBuilder(string userID, int amount) {
        this.userID = userID;
        this.amount = amount;
    }

    public override JSONNode Build() {
        JSONNode json = new JSONClass();
            json[USER_ID] = userID;
            json[AMOUNT].AsInt = amount;
        return json;
    }

    /// <summary>
    /// Content is not read. Backend calls this only for OK replies, so true means success, while
    /// failures reach the caller as default false.
    /// </summary>
    public override bool HandleContent(JSONNode content) {
        return true;
    }
}
