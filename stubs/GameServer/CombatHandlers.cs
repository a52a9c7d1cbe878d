// Plain stand-in of the game's backend: one handler for each request of the combat's builders
// (Combats.BackEnd); /user/check and /user/get are the village's. The server picks the opponents,
// the loot and the field section; the client plays the battle and reports its end.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static GameServer.JsonFields;

namespace GameServer
{
	public class CombatHandlers
	{
		// The combat's builders keep their URLs private
		private static readonly string USER_VIEW_URL = "/battle/user/view";
		private static readonly string OPPONENT_NEW_URL = "/battle/opponent/new";
		private static readonly string OPPONENT_VIEW_URL = "/battle/opponent/view";
		private static readonly string BATTLE_START_URL = "/battle/start";
		private static readonly string DICE_URL = "/battle/dice";
		private static readonly string HIT_URL = "/battle/hit";
		private static readonly string BATTLE_END_URL = "/battle/end";

		private static readonly string[] SECTIONS = { "left", "middle", "right" };
		// The loot of a win: a tenth of the opponent's gold and these cups (half of them lost in a defeat)
		private static readonly int GOLD_LOOT_DIVISOR = 10;
		private static readonly int CUPS_LOOT = 10;
		private static readonly int LOST = 0;
		private static readonly int WON = 1;
		private static readonly int DRAWN = 2;

		private World mWorld;

		public CombatHandlers(World world)
		{
			mWorld = world;
		}

		public void Register(Dictionary<string, Func<JsonObject, JsonNode>> routes)
		{
			routes[USER_VIEW_URL] = UserView;
			routes[OPPONENT_NEW_URL] = OpponentNew;
			routes[OPPONENT_VIEW_URL] = OpponentView;
			routes[BATTLE_START_URL] = BattleStart;
			routes[DICE_URL] = Dice;
			routes[HIT_URL] = Hit;
			routes[BATTLE_END_URL] = BattleEnd;
		}

		// "uid" is the user asked for
		private JsonNode UserView(JsonObject request)
		{
			return CombatUser(GetUser(request));
		}

		// The next of the other users after the index given, for the gold the client charges
		private JsonNode OpponentNew(JsonObject request)
		{
			UserState user = GetUser(request);
			List<UserState> opponents = mWorld.Users.Where(x => x != user).OrderBy(x => x.Id, StringComparer.Ordinal).ToList();
			if (opponents.Count == 0)
			{
				throw new GameError(GameError.NOT_ALLOWED, "No opponents");
			}
			int gold = Int(request, "gold");
			if (user.Gold < gold)
			{
				throw new GameError(GameError.NOT_ENOUGH, "Not enough gold");
			}
			user.Gold -= Math.Max(gold, 0);

			int index = (Math.Max(Int(request, "index"), -1) + 1) % opponents.Count;
			return new JsonObject { ["id"] = opponents[index].Id, ["index"] = index };
		}

		private JsonNode OpponentView(JsonObject request)
		{
			UserState opponent = mWorld.GetUser(Str(request, "oid"));
			JsonObject content = CombatUser(opponent);
			content["reward_gold"] = opponent.Gold / GOLD_LOOT_DIVISOR;
			content["reward_cups"] = CUPS_LOOT;
			return content;
		}

		private JsonNode BattleStart(JsonObject request)
		{
			UserState user = GetUser(request);
			UserState opponent = mWorld.GetUser(Str(request, "oid"));
			BattleState battle = mWorld.StartBattle(user, opponent, opponent.Gold / GOLD_LOOT_DIVISOR, CUPS_LOOT);
			return new JsonObject { ["bid"] = battle.Id, ["sec"] = SECTIONS[mWorld.Random.Next(SECTIONS.Length)] };
		}

		private JsonNode Dice(JsonObject request)
		{
			UserState user = GetUser(request);
			mWorld.GetBattle(user, Str(request, "bid"));
			JsonArray dice = new JsonArray();
			for (int i = 0; i < Int(request, "amt"); i++)
			{
				dice.Add(mWorld.Random.Next(1, 7));
			}
			return new JsonObject { ["dice"] = dice };
		}

		// The hurt fighter, the player's ("opp" 0) or the opponent's (1)
		private JsonNode Hit(JsonObject request)
		{
			UserState user = GetUser(request);
			BattleState battle = mWorld.GetBattle(user, Str(request, "bid"));
			UserState owner = (Int(request, "opp") == 1) ? mWorld.GetUser(battle.OpponentId) : user;
			FighterState fighter = owner.Fighters.Find(x => x.Id == Str(request, "fid"));
			if (fighter == null)
			{
				throw new GameError(GameError.BAD_REQUEST, "No fighter " + Str(request, "fid"));
			}
			fighter.Health = Math.Max(fighter.Health - Int(request, "dmg"), 0);
			return fighter.ToJson();
		}

		// The player is the visitor: a win takes the promised loot from the opponent, a defeat gives it
		// half the cups; hurt fighters lose a point of health, used potions are spent, and each side
		// gets its report
		private JsonNode BattleEnd(JsonObject request)
		{
			UserState user = GetUser(request);
			BattleState battle = mWorld.GetBattle(user, Str(request, "bid"));
			battle.Ended = true;
			UserState opponent = mWorld.GetUser(battle.OpponentId);

			int visitorScore = Int(request, "vscr");
			int localScore = Int(request, "lscr");
			int result = (visitorScore > localScore) ? WON : (visitorScore < localScore) ? LOST : DRAWN;
			int gold = 0;
			int cups = 0;
			if (result == WON)
			{
				gold = Math.Min(battle.RewardGold, opponent.Gold);
				cups = battle.RewardCups;
				user.Count(MissionChain.WIN);
			}
			else if (result == LOST)
			{
				cups = -Math.Min(battle.RewardCups / 2, user.Cups);
			}
			user.Gold += gold;
			user.Cups += cups;
			opponent.Gold -= gold;
			opponent.Cups = Math.Max(opponent.Cups - cups, 0);

			Hurt(user, request["pl"] as JsonObject);
			Hurt(opponent, request["plo"] as JsonObject);
			user.Potions.RemoveAll(x => Str(x, "id") == Str(request, "pw"));
			opponent.Potions.RemoveAll(x => Str(x, "id") == Str(request, "pwo"));

			int opponentResult = (result == DRAWN) ? DRAWN : (result == WON) ? LOST : WON;
			user.BattleReports.Insert(0, mWorld.Report(opponent, result, localScore, visitorScore, false, Math.Max(-cups, 0), 0));
			opponent.VillageAttacks.Insert(0, mWorld.Report(user, opponentResult, localScore, visitorScore, true, Math.Max(cups, 0), gold));

			return new JsonObject
			{
				["gold"] = gold,
				["cups"] = cups,
				["bonus_gold"] = 0,
				["bonus_gems"] = 0,
				["bonus_percentage"] = 0,
				["bonus_ranking"] = mWorld.LeagueId(user.Cups)
			};
		}

		private UserState GetUser(JsonObject request)
		{
			return mWorld.GetUser(Str(request, "uid"));
		}

		private JsonObject CombatUser(UserState user)
		{
			return mWorld.CombatUserJson(user);
		}

		// {fighterId: 1, ...}
		private static void Hurt(UserState user, JsonObject fighters)
		{
			if (fighters != null)
			{
				foreach (FighterState fighter in user.Fighters.Where(x => fighters.ContainsKey(x.Id)))
				{
					fighter.Health = Math.Max(fighter.Health - 1, 0);
				}
			}
		}
	}
}
