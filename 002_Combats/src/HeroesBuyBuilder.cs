/*
 * Builds the hero-purchase request. The body names the user, the hero and the fighter to be sold
 * in its place, then gives the currency and the shields flag; the answer's whole content goes to
 * JSONConstructor.HeroTransaction.
 */
using SimpleJSON;

// HeroesBuyBuilder deals with:
//      - Buying a hero, with gold or shields, in place of a sold fighter.

public class HeroesBuyBuilder : JSONBuilder<HeroTransaction>
{
	public static readonly string RELATIVE_URL = "/heroes/buy";

	private static readonly string USER_ID = "uid";
	private static readonly string HERO_ID = "id";
	private static readonly string FIGHTER_SOLD = "player";
	private static readonly string CURRENCY = "currency";
	private static readonly string GOLD = "gold";
	private static readonly string SHIELDS = "shields";
	private static readonly string PAY_WITH_SHIELDS = "pay";

	#region Helper

	private string userID;
	private string heroID;
	private string fighterToSellID;
	private bool payWithGold;
	private bool payWithShieldsIfNeeded;

	public HeroesBuyBuilder(string userID, string heroID, string fighterToSellID, bool payWithGold, bool payWithShieldsIfNeeded)
	{
		this.userID = userID;
		this.heroID = heroID;
		this.fighterToSellID = fighterToSellID;
		this.payWithGold = payWithGold;
		this.payWithShieldsIfNeeded = payWithShieldsIfNeeded;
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
		jsonObject[HERO_ID] = heroID;
		// The sold fighter's id goes under "player", the same key that the fighter requests read
		// back as a whole fighter.
		jsonObject[FIGHTER_SOLD] = fighterToSellID;
		// payWithGold picks the currency word: true gives "gold" and false gives "shields". "pay"
		// is sent separately from it in either case.
		jsonObject[CURRENCY] = payWithGold ? GOLD : SHIELDS;
		jsonObject[PAY_WITH_SHIELDS].AsBool = payWithShieldsIfNeeded;

		return jsonObject;
	}

	public override HeroTransaction HandleContent(JSONNode content)
	{
		return JSONConstructor.HeroTransaction(content);
	}

	#endregion
}
