// Plain stand-in of the game's backend: a hero the heroes quarry offers (the heroes of
// heroesBundle.xml and TrainHeroes.xml), bought in exchange for one of the user's fighters.
using System.Text.Json.Nodes;

namespace GameServer
{
	public class HeroOffer
	{
		public static readonly HeroOffer[] ALL =
		{
			new HeroOffer("hero_01", "Titan", "up", HeroesQuarryCurrency.Shields, 0, 6, 5, 6, 5, 3000, 150),
			new HeroOffer("hero_02", "Falcon", "mid", HeroesQuarryCurrency.Gold, 1, 4, 6, 4, 5, 1500, 80),
			new HeroOffer("hero_03", "Rock", "down", HeroesQuarryCurrency.Gold, 2, 3, 3, 5, 5, 800, 40)
		};

		private string mId;
		private string mName;
		private string mTier;
		private HeroesQuarryCurrency mCurrency;
		private int mUnlockLevel;
		private int mAttack;
		private int mSpeed;
		private int mDefense;
		private int mHealth;
		private int mGoldCost;
		private int mShieldsCost;

		public HeroOffer(string id, string name, string tier, HeroesQuarryCurrency currency, int unlockLevel, int attack, int speed,
			int defense, int health, int goldCost, int shieldsCost)
		{
			mId = id;
			mName = name;
			mTier = tier;
			mCurrency = currency;
			mUnlockLevel = unlockLevel;
			mAttack = attack;
			mSpeed = speed;
			mDefense = defense;
			mHealth = health;
			mGoldCost = goldCost;
			mShieldsCost = shieldsCost;
		}

		public string Id { get { return mId; } }
		public int GoldCost { get { return mGoldCost; } }
		public int ShieldsCost { get { return mShieldsCost; } }

		/// <summary>
		/// The offer as JSONConstructor.HeroDefinition reads it; excluded when the user has the hero.
		/// </summary>
		public JsonObject ToJson(bool excluded, Rank rank)
		{
			return new JsonObject
			{
				["id"] = mId,
				["currency"] = (mCurrency == HeroesQuarryCurrency.Gold) ? "gold" : "shields",
				["excluded"] = excluded,
				["name"] = mName,
				["cls"] = rank.ToString().ToLowerInvariant(),
				["Health"] = mHealth,
				["Speed"] = mSpeed,
				["Attack"] = mAttack,
				["Defense"] = mDefense,
				["unlock"] = mUnlockLevel,
				["prc"] = mShieldsCost,
				["gold"] = mGoldCost,
				["tier"] = mTier
			};
		}

		/// <summary>
		/// The hero as a fighter, in the place of the one sold.
		/// </summary>
		public FighterState ToFighter(int position, bool linedUp, long now)
		{
			return new FighterState
			{
				Id = mId,
				Name = mName,
				IsHero = true,
				Attack = mAttack,
				Defense = mDefense,
				Speed = mSpeed,
				Health = mHealth,
				Position = position,
				LinedUp = linedUp,
				Start = now,
				Finish = now
			};
		}
	}
}
