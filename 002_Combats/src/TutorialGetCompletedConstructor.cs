/*
 * Requests the completed tutorial steps for one user at /tutorial/get, sending only uid. The
 * content goes to JSONConstructor.TutorialsCompleted, which parses each array element into a
 * TutorialStep and keeps one copy of each in a HashSet.
 */
using System.Collections.Generic;
using SimpleJSON;

public class TutorialGetCompletedConstructor : JSONBuilder<HashSet<TutorialStep>>
{
    private static readonly string USER_ID = "uid";
    private static string RELATIVE_URL = "/tutorial/get";

    #region helper

    private string userID;

    public TutorialGetCompletedConstructor(string userID)
    {
        this.userID = userID;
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

        return jsonObject;        
    }
    
    public override HashSet<TutorialStep> HandleContent(JSONNode content)
    {
		return JSONConstructor.TutorialsCompleted(content);
    }
    
    #endregion
}
