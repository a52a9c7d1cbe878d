/*
 * Builds the request that links the user to a Facebook account. It sends the user's ID, whether
 * the terms were accepted and the Facebook ID. The answer's content is not read, and HandleContent
 * reports success.
 */
using SimpleJSON;

// FacebookLinkBuilder deals with:
//      - Linking the user to a Facebook account.

public class FacebookLinkBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/facebook/link";

	private static readonly string USER_ID = "uid";
	private static readonly string ACCEPTED_TERMS = "terms";
	private static readonly string FACEBOOK_ID = "fid";

	#region Helper

	private string userID;
	private bool acceptedTerms;
	private string facebookID;

	public FacebookLinkBuilder(string userID, bool acceptedTerms, string facebookID)
	{
		this.userID = userID;
		this.acceptedTerms = acceptedTerms;
		this.facebookID = facebookID;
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
		// AsBool stores the flag as a JSON boolean, not as text like the two IDs.
		jsonObject[ACCEPTED_TERMS].AsBool = acceptedTerms;
		jsonObject[FACEBOOK_ID] = facebookID;

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
