/*
 * Turns one User into the body for RELATIVE_URL. The id, name, city and language are flat strings;
 * the ranking becomes one string inside a rank object; cups, shields, gold and mana are each
 * wrapped by Quantity; the notifications id and flag go in a nested object. The reply's content is
 * not read, and HandleContent returns true.
 */
using SimpleJSON;

// UserSaveBuilder deals with:
//      - Saving the whole account, in the shape it is read.

public class UserSaveBuilder : JSONBuilder<bool>
{
	public static readonly string RELATIVE_URL = "/user/save";

	private static readonly string USER_ID = "uid";
	private static readonly string NAME = "usn";
	private static readonly string CITY_NAME = "ctn";
	private static readonly string LANGUAGE = "lg";
	private static readonly string RANK = "rank";
	private static readonly string RANK_CLASS = "cls";
	private static readonly string CUPS = "cups";
	private static readonly string QUANTITY = "cnt";
	private static readonly string SHIELDS = "gems";
	private static readonly string CONSTRUCTORS = "cns";
	private static readonly string GOLD = "gold";
	private static readonly string MANA = "mana";
	private static readonly string NOTIFICATIONS = "ntf";
	private static readonly string NOTIFICATIONS_ID = "did";
	private static readonly string NOTIFICATIONS_ENABLED = "enabled";
	private static readonly string FACEBOOK = "facebook";

	#region Helper

	private User user;

	public UserSaveBuilder(User user)
	{
		this.user = user;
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

		jsonObject[USER_ID] = user.DeviceID;
		jsonObject[NAME] = user.Name;
		jsonObject[CITY_NAME] = user.CityName;
		jsonObject[LANGUAGE] = user.Language;

		JSONNode rankNode = new JSONClass();
		// RankingToString folds the class and the level into the single cls value.
		rankNode[RANK_CLASS] = Ranking.RankingToString(user.RankingClass, user.RankingLevel);
		jsonObject[RANK] = rankNode;

		jsonObject[CUPS] = Quantity(user.Cups);
		// Shields are sent under the gems key.
		jsonObject[SHIELDS] = Quantity(user.Shields);
		// Unlike the counts around it, constructors go out as a bare number, not wrapped by
		// Quantity.
		jsonObject[CONSTRUCTORS].AsInt = user.Constructors;
		jsonObject[GOLD] = Quantity(user.GoldStored);
		jsonObject[MANA] = Quantity(user.ManaStored);

		JSONNode notificationsNode = new JSONClass();
		notificationsNode[NOTIFICATIONS_ID] = user.NotificationsID;
		notificationsNode[NOTIFICATIONS_ENABLED].AsBool = user.NotificationsEnabled;
		jsonObject[NOTIFICATIONS] = notificationsNode;

		jsonObject[FACEBOOK].AsBool = user.IsFacebookLinked;

		return jsonObject;
	}

	public override bool HandleContent(JSONNode content)
	{
		return true;
	}

	#endregion

	/// <summary>
	/// Makes a new object on each call, so Cups 12 gives {"cnt":12} and no two fields share a node.
	/// </summary>
	private static JSONNode Quantity(int value)
	{
		JSONNode node = new JSONClass();
		node[QUANTITY].AsInt = value;
		return node;
	}
}
