/*
 * Asks the server at /resources/recollect to collect the resources stored in one building, and
 * wraps the answer in a CollectionReport. Build sends the user id as text and the building id as a
 * JSON number, and HandleContent parses the returned building and the amount under rec.
 */
using UnityEngine;
using SimpleJSON;

public class ResourceCollectBuilder : JSONBuilder<CollectionReport> 
{
	public static readonly string RELATIVE_URL = "/resources/recollect";
	
	private static readonly string USER_ID = "uid";
    private static readonly string BUILDING_ID = "bid";
	
	private static string BUILDING = "building";
	private static string QUANTITY_STORED_IN_STADIUM = "rec";
    
    #region Helper

    private string userID;
	private int buildingID;
	
	public ResourceCollectBuilder(string userID, int buildingID)
	{
		this.userID = userID;
		this.buildingID = buildingID;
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
		
		return jsonObject;		
	}

    public override CollectionReport HandleContent(JSONNode content)
    {
		CollectionReport report;
		// The as cast yields null when JSONConstructor.Building returns a plain Building, which
		// happens when the returned node's harvest stamp is 0.
		ResourceGenerator generator = JSONConstructor.Building(content[BUILDING]) as ResourceGenerator;
		int quantity = content[QUANTITY_STORED_IN_STADIUM].AsInt;
		
		report = new CollectionReport(generator, quantity);

        return report;
    }
	#endregion
}
