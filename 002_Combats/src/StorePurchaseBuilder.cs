/*
 * Reports a completed store purchase to /purchases/adr/add and reads back the shields granted. The
 * constructor keeps the user id, product id and a receipt dictionary. Build writes uid and id and
 * nests the receipt under receipt, and HandleContent parses a ShieldsTransaction.
 */
using System.Collections.Generic;
using SimpleJSON;

public class StorePurchaseBuilder : JSONBuilder<ShieldsTransaction> 
{
	public static readonly string RELATIVE_URL = "/purchases/adr/add";
	
	private static readonly string USER_ID = "uid";
	private static readonly string PRODUCT_ID = "id";

	// Receipt
	private static readonly  string RECEIPT = "receipt";
	private static readonly  string SIGNED_DATA = "SignedData";
	private static readonly  string SIGNATURE = "Signature";
	// iOS
	private static readonly string IOS_RECEIPT = "Receipt";
	
    
    #region Helper

	private string userID;
	private string productID;
	private Dictionary<string, string> receiptData;

    public StorePurchaseBuilder(string userID, string productID, Dictionary<string, string> receiptData)
    {
        this.userID = userID;
		this.productID = productID;
		this.receiptData = receiptData;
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
        jsonObject[PRODUCT_ID] = productID;

		jsonObject[RECEIPT] = ExtractAndroidReceipt(receiptData);
		
        return jsonObject;        
    }

    public override ShieldsTransaction HandleContent(JSONNode content)
    {
        return JSONConstructor.ShieldsTransaction(content);
    }

	/// <summary>
	/// Copies exactly the Signature and SignedData entries into a new object. The dictionary
	/// indexer throws KeyNotFoundException if either entry is missing, so Build fails for a receipt
	/// without them.
	/// </summary>
	private JSONNode ExtractAndroidReceipt(Dictionary<string, string> receipt) 
	{
		JSONNode node = new JSONClass();
		
		node[SIGNATURE] = receipt[SIGNATURE];
		node[SIGNED_DATA] = receipt[SIGNED_DATA];
		
		return node;
	}
	#endregion
}
