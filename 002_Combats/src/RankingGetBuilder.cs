/*
 * Requests the ranking for one user at /ranking/get, sending the id under uid. The reply is parsed
 * by JSONConstructor.RankingGet, which reads everything from the content's ranking child.
 */
using UnityEngine;
using SimpleJSON;

// RankingGetBuilder deals with:
//      - Ranking Get Request

public class RankingGetBuilder : JSONBuilder<Ranking> 
{
    public static readonly string RELATIVE_URL = "/ranking/get";
	private static string USER_ID = "uid";
    
    //
    // Helper

    private string userID;

	public RankingGetBuilder(string userID)
	{
		this.userID = userID;
	}

    #region JSONBuilder Methods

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

    public override Ranking HandleContent(JSONNode content)
    {
        return JSONConstructor.RankingGet(content);
    }
    #endregion
}
