/*
 * Builds the request for claiming a mission's reward at /missions/claim and parses the reply. The
 * constructor stores the user and mission ids, Build writes them under uid and id, and
 * HandleContent turns the response into one Mission through JSONConstructor.Mission.
 */
using UnityEngine;
using SimpleJSON;

// MissionClaimBuilder deals with:
//      - Requesting mission reward claim.

public class MissionClaimBuilder : JSONBuilder<Mission> 
{
	public static readonly string RELATIVE_URL = "/missions/claim";

	private static readonly string USER_ID = "uid";
	private static readonly string MISSION_ID = "id";
    
    #region Helper

    private string userID;
	private string missionID;
	
	public MissionClaimBuilder(string userID, string missionID)
	{
		this.userID = userID;
		this.missionID = missionID;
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
		jsonObject[MISSION_ID] = missionID;

		return jsonObject;		
	}

    public override Mission HandleContent(JSONNode content)
    {
		// The response content is read as a single mission object, not as a list.
		Mission mission = JSONConstructor.Mission(content);
        return mission;
    }
	#endregion
}
