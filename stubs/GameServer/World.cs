// Plain stand-in of the game's backend: every user's state in memory (the other users that fill the
// rankings, opponents and battle logs among them), the battles under way, and the rules that
// several requests share: time passing, leagues, the starting village, and the shapes the client reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;

namespace GameServer
{
	public class World
	{
		private static readonly string[] FIGHTER_NAMES = { "Aldo", "Bern", "Cato", "Dario", "Emil", "Fabio", "Gael", "Hugo",
			"Ivo", "Jano", "Kilian", "Leo", "Marco", "Nilo", "Otto" };
		private static readonly string[] BOT_NAMES = { "Ana", "Bruno", "Carla", "Diego", "Elena", "Fede" };
		private static readonly int[] BOT_CUPS = { 15, 35, 55, 70, 90, 140 };
		private static readonly int LINED_UP = 11;
		// The lined-up fighter who starts knocked out, whom the tutorial has healed after the first attack
		private static readonly int KNOCKED_OUT = 10;
		private static readonly int EXPERIENCE_PER_LEVEL = 100;
		// Where the starting buildings stand: the stadium's lot starts at the village's origin and
		// the gold mine's lot beside it
		private static readonly int[] STADIUM_POSITION = { 0, 0 };
		private static readonly int[] GOLD_MINE_POSITION = { -3, 0 };
		private static readonly int GOLD_MINE_AGE = 120;

		private Documents mDocuments;
		private Dictionary<string, UserState> mUsers = new Dictionary<string, UserState>();
		private Dictionary<string, BattleState> mBattles = new Dictionary<string, BattleState>();
		private int mUsersCreated;
		private int mBattlesStarted;
		private Random mRandom = new Random();

		public World(Documents documents)
		{
			mDocuments = documents;

			for (int i = 0; i < BOT_NAMES.Length; i++)
			{
				UserState bot = NewUser("bot-" + (i + 1), BOT_NAMES[i], BOT_CUPS[i]);
				bot.Buildings.Find(x => x.Type == BuildingType.Stadium).Level = 1;
				bot.Gold = 800 + 100 * i;
				mUsers[bot.Id] = bot;
			}
		}

		public Documents Documents { get { return mDocuments; } }
		public Random Random { get { return mRandom; } }
		public IEnumerable<UserState> Users { get { return mUsers.Values; } }

		/// <summary>
		/// The server time in epoch seconds, as every answer gives it.
		/// </summary>
		public static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		#region Users

		/// <summary>
		/// The user brought up to date, or null.
		/// </summary>
		public UserState FindUser(string id)
		{
			UserState user;
			if (mUsers.TryGetValue(id, out user))
			{
				Settle(user);
			}
			return user;
		}

		public UserState GetUser(string id)
		{
			UserState user = FindUser(id);
			if (user == null)
			{
				throw new GameError(GameError.UNKNOWN_USER, "Unknown user " + id);
			}
			return user;
		}

		/// <summary>
		/// A new user with its starting village, attacked once and with one battle behind it.
		/// </summary>
		public UserState CreateUser(string id, string language)
		{
			mUsersCreated++;
			UserState user = NewUser(id, "Player " + mUsersCreated, 0);
			user.Language = language;
			UserState attacker;
			if (mUsers.TryGetValue("bot-1", out attacker))
			{
				user.VillageAttacks.Add(Report(attacker, 0, 1, 2, true, 0, 50));
			}
			UserState attacked;
			if (mUsers.TryGetValue("bot-2", out attacked))
			{
				user.BattleReports.Add(Report(attacked, 0, 2, 0, false, 0, 0));
			}
			mUsers[id] = user;
			return user;
		}

		public void DeleteUser(UserState user)
		{
			mUsers.Remove(user.Id);
		}

		private UserState NewUser(string id, string name, int cups)
		{
			long now = Now();
			UserState user = new UserState
			{
				Id = id,
				Name = name,
				CityName = name,
				Language = "en",
				Gold = 500,
				Mana = 300,
				Shields = 100,
				Constructors = 1,
				Cups = cups,
				Level = 1,
				NotificationsId = string.Empty,
				Active = true,
				FacebookId = string.Empty,
				Avatar = string.Empty,
				Formation = Team.FormationToString(Formation.Defensive),
				NextBuildingId = 1,
				NextPotionId = 1
			};

			// A ruined stadium and a gold mine that has been producing for a while
			user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.Stadium, Level = -1,
				X = STADIUM_POSITION[0], Y = STADIUM_POSITION[1], Start = now, Finish = now });
			user.Buildings.Add(new BuildingState { Id = user.NextBuildingId++, Type = BuildingType.GoldMine, Level = 0,
				X = GOLD_MINE_POSITION[0], Y = GOLD_MINE_POSITION[1], Start = now, Finish = now, LastHarvest = now - GOLD_MINE_AGE });

			// Eleven lined up in the formation, the rest in reserve; a few are hurt, one knocked out
			for (int i = 0; i < FIGHTER_NAMES.Length; i++)
			{
				FighterState fighter = new FighterState
				{
					Id = (id.StartsWith("bot-") ? id + "-" : string.Empty) + "player-" + (i + 1),
					Name = FIGHTER_NAMES[i],
					Attack = 1 + i % 3,
					Defense = 1 + (i + 1) % 3,
					Speed = 1 + (i + 2) % 3,
					Health = (i == KNOCKED_OUT) ? 0 : (i % 4 == 3) ? 3 : 5,
					Position = (i < LINED_UP) ? i : i - LINED_UP,
					LinedUp = i < LINED_UP,
					Start = now,
					Finish = now
				};
				fighter.Rank = RankOf(fighter);
				user.Fighters.Add(fighter);
			}

			// Two potions: {id, type 0.., field position 0..}
			for (int i = 0; i < 2; i++)
			{
				user.Potions.Add(new JsonObject { ["id"] = "potion-" + user.NextPotionId++, ["t"] = i, ["i"] = i + 1 });
			}

			return user;
		}

		/// <summary>
		/// Time passing: constructions and trainings whose time is up are over, as the client's
		/// processes end them.
		/// </summary>
		public void Settle(UserState user)
		{
			long now = Now();
			foreach (BuildingState building in user.Buildings)
			{
				if (building.Constructing && building.Finish <= now)
				{
					building.Level++;
					building.Constructing = false;
				}
			}
			foreach (FighterState fighter in user.Fighters)
			{
				if (fighter.Training && fighter.Finish <= now)
				{
					fighter.Training = false;
					fighter.SetAttribute(fighter.TrainingAttribute, fighter.GetAttribute(fighter.TrainingAttribute) + 1);
					fighter.Rank = RankOf(fighter);
				}
			}
		}

		public int StadiumLevel(UserState user)
		{
			BuildingState stadium = user.Buildings.Find(x => x.Type == BuildingType.Stadium);
			return (stadium != null) ? stadium.Level : -1;
		}

		/// <summary>
		/// The rank of the best of speed, attack and defense, as the client's training gives it.
		/// </summary>
		public Rank RankOf(FighterState fighter)
		{
			return mDocuments.TrainPlayers.GetRank(Math.Max(fighter.Speed, Math.Max(fighter.Attack, fighter.Defense)));
		}

		#endregion

		#region Leagues

		/// <summary>
		/// The league (a ranking of Rankings.xml) whose cups hold these, or the highest.
		/// </summary>
		public XmlElement League(int cups)
		{
			XmlElement found = null;
			foreach (XmlElement ranking in mDocuments.Rankings.GetElementsByTagName("ranking"))
			{
				found = ranking;
				if (cups >= int.Parse(ranking["cups_min"].InnerText) && cups <= int.Parse(ranking["cups_max"].InnerText))
				{
					break;
				}
			}
			return found;
		}

		public string LeagueId(int cups)
		{
			return League(cups).GetAttribute("id");
		}

		#endregion

		#region Battles

		public BattleState StartBattle(UserState user, UserState opponent, int rewardGold, int rewardCups)
		{
			AbandonBattles(user);

			mBattlesStarted++;
			BattleState battle = new BattleState { Id = "battle-" + mBattlesStarted, UserId = user.Id, OpponentId = opponent.Id,
				RewardGold = rewardGold, RewardCups = rewardCups };
			mBattles[battle.Id] = battle;
			return battle;
		}

		public BattleState GetBattle(UserState user, string id)
		{
			BattleState battle;
			if (!mBattles.TryGetValue(id, out battle) || battle.UserId != user.Id || battle.Ended)
			{
				throw new GameError(GameError.BAD_REQUEST, "No battle " + id + " under way");
			}
			return battle;
		}

		/// <summary>
		/// A battle that was started and never ended is a failed battle, reported once.
		/// </summary>
		public void AbandonBattles(UserState user)
		{
			foreach (BattleState battle in mBattles.Values.Where(x => x.UserId == user.Id && !x.Ended))
			{
				battle.Ended = true;
				UserState opponent;
				if (mUsers.TryGetValue(battle.OpponentId, out opponent))
				{
					user.ErrorBattles.Add(Report(opponent, 0, 0, 0, false, 0, 0));
				}
			}
		}

		/// <summary>
		/// A battle report as the client reads it, from its owner's side: the result is 0 lost,
		/// 1 won, 2 drawn; the scores are the local's (the attacked) and the visitor's.
		/// </summary>
		public JsonObject Report(UserState opponent, int result, int localScore, int visitorScore, bool villageAttack,
			int lostCups, int lostGold)
		{
			return new JsonObject
			{
				["on"] = opponent.Name,
				["olvl"] = opponent.Level,
				["ocups"] = opponent.Cups,
				["lcups"] = lostCups,
				["lgold"] = lostGold,
				["res"] = result,
				["date"] = Now(),
				["lscr"] = localScore,
				["vscr"] = visitorScore,
				["orank"] = LeagueId(opponent.Cups),
				["attack"] = villageAttack,
				["oactive"] = opponent.Active,
				["oid"] = opponent.Id
			};
		}

		#endregion

		#region Shapes the client reads

		/// <summary>
		/// The user as JSONConstructor.ConstructUser reads it (and the level the combat reads).
		/// </summary>
		public JsonObject UserJson(UserState user)
		{
			return new JsonObject
			{
				["uid"] = user.Id,
				["usn"] = user.Name,
				["ctn"] = user.CityName,
				["lg"] = user.Language,
				["gems"] = Quantity(user.Shields),
				["cns"] = user.Constructors,
				["gold"] = Quantity(user.Gold),
				["mana"] = Quantity(user.Mana),
				["ntf"] = new JsonObject { ["did"] = user.NotificationsId, ["enabled"] = user.NotificationsEnabled },
				["rank"] = new JsonObject { ["cls"] = LeagueId(user.Cups) },
				["cups"] = Quantity(user.Cups),
				["facebook"] = user.FacebookLinked,
				["lvl"] = user.Level,
				["exp"] = Experience(user)
			};
		}

		/// <summary>
		/// A user in the combat: GetUserBuilder's keys, the team and the potions.
		/// </summary>
		public JsonObject CombatUserJson(UserState user)
		{
			JsonObject node = new JsonObject
			{
				["uid"] = user.Id,
				["usn"] = user.Name,
				["lvl"] = user.Level,
				["exp"] = Experience(user),
				["gold"] = Quantity(user.Gold),
				["cups"] = Quantity(user.Cups),
				["rank"] = LeagueId(user.Cups),
				["pwu"] = new JsonObject { ["spwu"] = new JsonArray(user.Potions.Select(x => x.DeepClone()).ToArray()) }
			};
			AddTeam(node, user);
			return node;
		}

		/// <summary>
		/// The formation ("str") and the fighters ("pl").
		/// </summary>
		public void AddTeam(JsonObject node, UserState user)
		{
			node["str"] = user.Formation;
			node["pl"] = new JsonArray(user.Fighters.Select(x => (JsonNode)x.ToJson()).ToArray());
		}

		private static JsonObject Quantity(int value)
		{
			return new JsonObject { ["cnt"] = value };
		}

		private static JsonObject Experience(UserState user)
		{
			return new JsonObject { ["cnt"] = user.Experience, ["lim"] = user.Level * EXPERIENCE_PER_LEVEL };
		}

		#endregion
	}
}
