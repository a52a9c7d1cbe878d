// Plain stand-in of the game's backend: a bundle of shields the shop sells through the store.
using System.Text.Json.Nodes;

namespace GameServer
{
	public class StoreProduct
	{
		public static readonly string ANDROID = "adr";

		public static readonly StoreProduct[] ALL =
		{
			new StoreProduct("shields_01", "Pouch of shields", "A few shields to get going", 0.99f, 100, "shields_01"),
			new StoreProduct("shields_02", "Chest of shields", "Shields for a good while", 4.99f, 550, "shields_02"),
			new StoreProduct("shields_03", "Vault of shields", "More shields than you can count", 9.99f, 1200, "shields_03")
		};

		private string mId;
		private string mTitle;
		private string mDescription;
		private float mPrice;
		private int mShields;
		private string mSpriteName;

		public StoreProduct(string id, string title, string description, float price, int shields, string spriteName)
		{
			mId = id;
			mTitle = title;
			mDescription = description;
			mPrice = price;
			mShields = shields;
			mSpriteName = spriteName;
		}

		public string Id { get { return mId; } }
		public int Shields { get { return mShields; } }

		/// <summary>
		/// The bundle as JSONConstructor.StoreBundle reads it.
		/// </summary>
		public JsonObject ToJson()
		{
			return new JsonObject
			{
				["enabled"] = true,
				["description"] = mDescription,
				["title"] = mTitle,
				["price"] = mPrice,
				["t"] = ANDROID,
				["id"] = mId,
				["value"] = mShields,
				["pic"] = mSpriteName
			};
		}
	}
}
