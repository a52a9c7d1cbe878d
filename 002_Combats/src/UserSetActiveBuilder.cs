/*
 * Posts uid and two booleans to RELATIVE_URL, both written with AsBool so they arrive as JSON true
 * or false rather than as text. The reply's content is ignored, and HandleContent returns true.
 */
using SimpleJSON;

// UserSetActiveBuilder deals with:
//      - Marking the user active or inactive, now or later.

public class UserSetActiveBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/user/set_active";

	private static readonly string USER_ID = "uid";
	private static readonly string ACTIVE = "active";
	private static readonly string IMMEDIATE = "immediate";

	#region Helper

	private string userID;
	/// <summary>
	/// status is sent under the active key, and changeImmediate under immediate.
	/// </summary>
	private bool status;
	private bool changeImmediate;

	public UserSetActiveBuilder(string userID, bool status, bool changeImmediate)
	{
		this.userID = userID;
		this.status = status;
		this.changeImmediate = changeImmediate;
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
		jsonObject[ACTIVE].AsBool = status;
		jsonObject[IMMEDIATE].AsBool = changeImmediate;

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion
}
