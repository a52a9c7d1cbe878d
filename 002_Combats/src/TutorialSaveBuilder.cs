/*
 * Saves one tutorial step for a user at /tutorial/save, sending the user id under uid and the step
 * id under id. HandleContent ignores the content and always returns true, so the bool result
 * carries no information from the reply itself.
 */
using SimpleJSON;

public class TutorialSaveBuilder : JSONBuilder<bool>
{
    private static readonly string USER_ID = "uid";
    private static readonly string TUTORIAL_ID = "id";
    private static string RELATIVE_URL = "/tutorial/save";

    #region helper

    private string userID;
    private string tutorialID;

    public TutorialSaveBuilder(string userID, string tutorialID)
    {
        this.userID = userID;
        this.tutorialID = tutorialID;
    }

    #endregion

    #region JSONRequestConstructor Methods

    public override string RelativeURL
    {
        get { return RELATIVE_URL; }
    }
    
    public override JSONNode Build()
    {
        JSONNode jsonObject = new JSONClass();
        
        jsonObject[USER_ID] = userID;
        jsonObject[TUTORIAL_ID] = tutorialID;

        return jsonObject;        
    }
    
    public override bool HandleContent(JSONNode content)
    {
        return true;
    }
    
    #endregion
}
