/*
 * Fetches the list of store bundles from /purchases/adr/products for one user id. The content is
 * treated as an array, and JSONConstructor.StoreBundleList parses each element into a StoreBundle
 * in array order.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class StoreListBuilder : JSONBuilder<List<StoreBundle>> 
{
	public static readonly string RELATIVE_URL = "/purchases/adr/products";
	
	private static string USER_ID = "uid";
    
    #region Helper

    private string userID;
	
	public StoreListBuilder(string userID)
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

    public override List<StoreBundle> HandleContent(JSONNode content)
    {
        return JSONConstructor.StoreBundleList(content);
    }
	#endregion
}
