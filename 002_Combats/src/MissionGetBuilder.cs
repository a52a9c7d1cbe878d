/*
 * Requests the user's current missions from /missions/get, sending only the user id under uid.
 * HandleContent treats the content as an array and parses each element through
 * JSONConstructor.MissionList, so an empty array yields an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

// MissionGetBuilder deals with:
//      - Retrieving current daily goal contents.

public class MissionGetBuilder : JSONBuilder<List<Mission>> 
{
	public static readonly string RELATIVE_URL = "/missions/get";

	private static readonly string USER_ID = "uid";
    
    #region Helper

    private string userID;
	
	public MissionGetBuilder(string userID)
	{
		this.userID = userID;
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

		return jsonObject;		
	}

    public override List<Mission> HandleContent(JSONNode content)
    {
		List<Mission> missionList = JSONConstructor.MissionList(content);
        return missionList;
    }
	#endregion
}
