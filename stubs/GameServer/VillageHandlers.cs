// Plain stand-in of the game's backend: one handler for each request of the village's builders.
// Each changes the user's state as the client's own command changes it locally (the same costs and
// times, from the same configuration documents) and answers the content the builder reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Xml;
using static GameServer.JsonFields;

namespace GameServer
{
	public class VillageHandlers
	{
		// The tutorial's builders keep their URLs private
		private static readonly string TUTORIAL_SAVE_URL = "/tutorial/save";
		private static readonly string TUTORIAL_GET_URL = "/tutorial/get";
		private static readonly string DEFAULT_LANGUAGE = "en";

		private World mWorld;
		private Documents mDocuments;
		private GameStatusSettings mStatus;

		public VillageHandlers(World world, GameStatusSettings status)
		{
			mWorld = world;
			mDocuments = world.Documents;
			mStatus = status;
		}

		public void Register(Dictionary<string, Func<JsonObject, JsonNode>> routes)
		{
			routes[UserCheckBuilder.RELATIVE_URL] = UserCheck;
			routes[UserGetBuilder.RELATIVE_URL] = UserGet;
			routes[UserSetCityNameBuilder.RELATIVE_URL] = UserSetCityName;
			routes[UserSetNameBuilder.RELATIVE_URL] = UserSetName;
			routes[UserSetLanguageBuilder.RELATIVE_URL] = UserSetLanguage;
			routes[UserNotificationsRegisterBuilder.RELATIVE_URL] = UserNotificationsRegister;
			routes[UserEnableNotificationsBuilder.RELATIVE_URL] = UserEnableNotifications;
			routes[UserSetActiveBuilder.RELATIVE_URL] = UserSetActive;
			routes[UserViewBuilder.RELATIVE_URL] = UserView;
			routes[UserInAttackBuilder.RELATIVE_URL] = UserInAttack;
			routes[UserSetAvatarBuilder.RELATIVE_URL] = UserSetAvatar;
			routes[UserGetAvatarBuilder.RELATIVE_URL] = UserGetAvatar;

			routes[BuildingStartBuilder.RELATIVE_URL] = BuildingStart;
			routes[BuildingFinishConstructionBuilder.RELATIVE_URL] = BuildingFinish;
			routes[BuildingBuyConstructorBuilder.RELATIVE_URL] = BuildingBuyConstructor;
			routes[ResourceCollectBuilder.RELATIVE_URL] = ResourcesCollect;

			routes[FighterHealBuilder.RELATIVE_URL] = FighterHeal;
			routes[FighterTrainBuilder.RELATIVE_URL] = FighterTrain;
			routes[FighterFinishTrainingBuilder.RELATIVE_URL] = FighterFinishTraining;
			routes[FighterSetLineupBuilder.RELATIVE_URL] = FighterSetLineUp;

			routes[MissionGetBuilder.RELATIVE_URL] = MissionsGet;
			routes[MissionClaimBuilder.RELATIVE_URL] = MissionsClaim;
			routes[HeroesGetBuilder.RELATIVE_URL] = HeroesGet;
			routes[HeroesBuyBuilder.RELATIVE_URL] = HeroesBuy;
			routes[RankingGetBuilder.RELATIVE_URL] = RankingGet;
			routes[TUTORIAL_SAVE_URL] = TutorialSave;
			routes[TUTORIAL_GET_URL] = TutorialGet;

			routes[ConfigurationVersionBuilder.RELATIVE_URL] = ConfigurationVersion;
			routes[StoreListBuilder.RELATIVE_URL] = StoreList;
			routes[StorePurchaseBuilder.RELATIVE_URL] = StorePurchase;
			routes[GameStatusGetBuilder.RELATIVE_URL] = GameStatusGet;
			routes[FacebookLinkBuilder.RELATIVE_URL] = FacebookLink;
			routes[DebugDeleteUserBuilder.RELATIVE_URL] = DebugDeleteUser;
		}

		#region User

		// Also the combat's check, which sends the language's name: a new device id gets a new user
		private JsonNode UserCheck(JsonObject request)
		{
			string id = Str(request, "uid");
			if (id.Length == 0)
			{
				throw new GameError(GameError.BAD_REQUEST, "No user id");
			}

			UserState user = mWorld.FindUser(id);
			if (user == null)
			{
				string language = Str(request, "lang");
				user = mWorld.CreateUser(id, (language.Length == 2) ? language : DEFAULT_LANGUAGE);
			}
			user.Active = true;
			return true;
		}

		private JsonNode UserGet(JsonObject request)
		{
			return mWorld.UserJson(GetUser(request));
		}

		private JsonNode UserSetName(JsonObject request)
		{
			UserState user = GetUser(request);
			user.Name = CheckName(user, Str(request, "usn"));
			return new JsonObject { ["usn"] = user.Name };
		}

		private JsonNode UserSetCityName(JsonObject request)
		{
			UserState user = GetUser(request);
			user.CityName = Str(request, "ctn");
			return new JsonObject { ["ctn"] = user.CityName };
		}

		private JsonNode UserSetLanguage(JsonObject request)
		{
			UserState user = GetUser(request);
			user.Language = Str(request, "lg");
			return new JsonObject { ["lg"] = user.Language };
		}

		// A first id turns the notifications on, as UserRegisterNotificationsCommand does
		private JsonNode UserNotificationsRegister(JsonObject request)
		{
			UserState user = GetUser(request);
			if (string.IsNullOrEmpty(user.NotificationsId))
			{
				user.NotificationsEnabled = true;
			}
			user.NotificationsId = Str(request, "did");
			return true;
		}

		private JsonNode UserEnableNotifications(JsonObject request)
		{
			GetUser(request).NotificationsEnabled = Bool(request, "enabled");
			return true;
		}

		private JsonNode UserSetActive(JsonObject request)
		{
			GetUser(request).Active = Bool(request, "active");
			return true;
		}

		private JsonNode UserInAttack(JsonObject request)
		{
			GetUser(request);
			return true;
		}

		// The village, team, missions, battle logs, tutorials and promo. Attacks on the village and
		// failed battles are reported once.
		private JsonNode UserView(JsonObject request)
		{
			UserState user = GetUser(request);
			mWorld.AbandonBattles(user);

			JsonObject team = new JsonObject { ["date"] = World.Now() };
			mWorld.AddTeam(team, user);

			JsonObject content = new JsonObject
			{
				["buildings"] = new JsonObject
				{
					["t"] = World.Now(),
					["bd"] = new JsonArray(user.Buildings.Select(x => (JsonNode)x.ToJson()).ToArray())
				},
				["players"] = team,
				["missions"] = Missions(user),
				["battles_attacks"] = Copy(user.VillageAttacks),
				["battles"] = Copy(user.BattleReports),
				["error_battle"] = Copy(user.ErrorBattles),
				["tutorials"] = new JsonArray(user.Tutorials.Select(x => (JsonNode)x).ToArray()),
				["promo"] = new JsonObject { ["url"] = mStatus.PromoUrl, ["is_promo"] = mStatus.DoubleShieldsPromo }
			};

			user.VillageAttacks.Clear();
			user.ErrorBattles.Clear();
			return content;
		}

		private JsonNode UserSetAvatar(JsonObject request)
		{
			UserState user = GetUser(request);
			user.Avatar = Str(request, "avatar");
			return new JsonObject { ["avatar"] = user.Avatar };
		}

		// Own avatar by "uid", an opponent's by "oid"
		private JsonNode UserGetAvatar(JsonObject request)
		{
			string id = (request["oid"] != null) ? Str(request, "oid") : Str(request, "uid");
			return new JsonObject { ["avatar"] = mWorld.GetUser(id).Avatar };
		}

		#endregion

		#region Buildings

		// A new building (bid -1, level 0) or the next level of one: gold, and shields for the gold
		// lacking when allowed, as BuildingStartCommand charges
		private JsonNode BuildingStart(JsonObject request)
		{
			UserState user = GetUser(request);
			BuildingType type = BuildingsConfiguration.ParseBuildingType(Str(request, "tid"));
			int id = Int(request, "bid");
			int level = Int(request, "lvl");
			long now = World.Now();

			BuildingConfiguration configuration = mDocuments.Buildings.GetConfiguration(type);
			if (configuration == null)
			{
				throw new GameError(GameError.BAD_REQUEST, "Unknown building type " + Str(request, "tid"));
			}

			BuildingState building;
			if (id == Building.VIRTUAL_ID)
			{
				int stadiumLevel = Math.Max(mWorld.StadiumLevel(user), 0);
				if (user.Buildings.Count(x => x.Type == type) >= configuration.GetMaxCap(stadiumLevel))
				{
					throw new GameError(GameError.NOT_ALLOWED, "No more buildings of type " + type);
				}
				building = new BuildingState { Id = user.NextBuildingId++, Type = type, Level = -1, X = Int(request, "x"), Y = Int(request, "y") };
				if (configuration.Function == BuildingFunction.ResourceGenerator)
				{
					building.LastHarvest = now;
				}
			}
			else
			{
				building = GetBuilding(user, id);
				if (building.Type != type || building.Constructing)
				{
					throw new GameError(GameError.NOT_ALLOWED, "Building " + id + " cannot be upgraded now");
				}
			}

			if (level != building.Level + 1 || level >= configuration.LevelProperties.Count)
			{
				throw new GameError(GameError.NOT_ALLOWED, "No level " + level + " for building " + id);
			}
			Upgrade upgrade = configuration.LevelProperties[level];
			Requirement unmet = upgrade.Requirements.Find(x => x.Type == DataType.Building
				&& user.Buildings.Count(b => b.Type == BuildingsConfiguration.ParseBuildingType(x.DataID) && b.Level >= x.Level) < x.Quantity);
			if (unmet != null)
			{
				throw new GameError(GameError.NOT_ALLOWED, "It needs " + unmet.Quantity + " " + unmet.DataID + " at level " + unmet.Level);
			}
			if (user.Constructors - user.Buildings.Count(x => x.Constructing) <= 0)
			{
				throw new GameError(GameError.NOT_ALLOWED, "No free constructor");
			}

			int goldCost = upgrade.Cost;
			int shieldsCost = 0;
			if (user.Gold < goldCost && Bool(request, "pay"))
			{
				shieldsCost = mDocuments.ConversionValues.Convert(Resource.Gold, goldCost - user.Gold);
				goldCost = user.Gold;
			}
			Pay(user, goldCost, 0, shieldsCost);

			building.Constructing = true;
			building.Start = now;
			building.Finish = now + upgrade.ConstructionTime;
			if (id == Building.VIRTUAL_ID)
			{
				user.Buildings.Add(building);
			}
			user.Count(MissionChain.BUILD);

			return new JsonObject { ["building"] = building.ToJson() };
		}

		// Shields for the time left, as BuildingFinishCommand charges
		private JsonNode BuildingFinish(JsonObject request)
		{
			UserState user = GetUser(request);
			BuildingState building = GetBuilding(user, Int(request, "bid"));
			if (!building.Constructing)
			{
				throw new GameError(GameError.NOT_ALLOWED, "Building " + building.Id + " is not being built");
			}

			long now = World.Now();
			int shields = mDocuments.ConversionValues.Convert(Resource.Time, TimeLeft(building.Start, building.Finish, now));
			Pay(user, 0, 0, shields);

			building.Level++;
			building.Constructing = false;
			building.Finish = now;

			return new JsonObject { ["building"] = building.ToJson(), ["gems"] = shields };
		}

		// The shields price of the next constructor, as BuildingBuyConstructorCommand charges
		private JsonNode BuildingBuyConstructor(JsonObject request)
		{
			UserState user = GetUser(request);
			int amount = Int(request, "cnt");
			if (amount <= 0 || user.Constructors + amount > mDocuments.Constructors.MaxConstructors)
			{
				throw new GameError(GameError.NOT_ALLOWED, "No more constructors");
			}

			Pay(user, 0, 0, mDocuments.Constructors.Cost[user.Constructors]);
			user.Constructors += amount;
			return true;
		}

		// What the generator produced since its last harvest, up to its store, moved to the stadium
		// up to the stadium's cap; the rest stays in the generator (ResourceCollectCommand's rule)
		private JsonNode ResourcesCollect(JsonObject request)
		{
			UserState user = GetUser(request);
			BuildingState building = GetBuilding(user, Int(request, "bid"));
			BuildingConfiguration configuration = mDocuments.Buildings.GetConfiguration(building.Type);
			if (configuration.Function != BuildingFunction.ResourceGenerator || building.Level < 0)
			{
				throw new GameError(GameError.NOT_ALLOWED, "Building " + building.Id + " has nothing to collect");
			}

			long now = World.Now();
			ResourceGeneratorUpgrade upgrade = configuration.LevelProperties[building.Level] as ResourceGeneratorUpgrade;
			Resource resource = upgrade.GetAvailableResourcesProduction()[0];
			int available = (int)Math.Floor(Math.Min(building.Stored + upgrade.GetProduction(resource) * (now - building.LastHarvest),
				upgrade.GetStoreCap(resource)));

			int stadiumLevel = Math.Max(mWorld.StadiumLevel(user), 0);
			int maxStorage = mDocuments.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[stadiumLevel].GetStoreCap(resource);
			int stored = (resource == Resource.Gold) ? user.Gold : user.Mana;
			int collected = Math.Min(available, Math.Max(maxStorage - stored, 0));

			building.LastHarvest = now;
			building.Stored = available - collected;
			if (resource == Resource.Gold)
			{
				user.Gold += collected;
			}
			else
			{
				user.Mana += collected;
			}
			user.Count(MissionChain.COLLECT);

			return new JsonObject { ["building"] = building.ToJson(), ["rec"] = collected };
		}

		#endregion

		#region Fighters

		// One point of health for mana, and shields for the mana lacking when allowed (FighterHealCommand)
		private JsonNode FighterHeal(JsonObject request)
		{
			UserState user = GetUser(request);
			FighterState fighter = GetFighter(user, Str(request, "id"));
			TrainingCost cost = Cost(fighter, global::Attribute.Health);
			if (cost == null)
			{
				throw new GameError(GameError.NOT_ALLOWED, "Fighter " + fighter.Id + " is fully healed");
			}

			PayMana(user, cost.GetCost(Resource.Mana), Bool(request, "pay"));
			fighter.Health++;
			return new JsonObject { ["player"] = fighter.ToJson() };
		}

		// Training an attribute for mana (and shields for the mana lacking when allowed) in a free
		// slot of the training circuses, for the time it takes (FighterTrainCommand)
		private JsonNode FighterTrain(JsonObject request)
		{
			UserState user = GetUser(request);
			FighterState fighter = GetFighter(user, Str(request, "id"));
			global::Attribute attribute = TrainPlayers.ParseAttribute(Str(request, "tr"));
			if (fighter.Training)
			{
				throw new GameError(GameError.NOT_ALLOWED, "Fighter " + fighter.Id + " is already training");
			}
			int slots = user.Buildings.Where(x => x.Type == BuildingType.TrainCircus && !x.Constructing).Sum(x => x.Level + 1);
			if (slots - user.Fighters.Count(x => x.Training) <= 0)
			{
				throw new GameError(GameError.NOT_ALLOWED, "No free training slot");
			}
			TrainingCost cost = Cost(fighter, attribute);
			if (cost == null)
			{
				throw new GameError(GameError.NOT_ALLOWED, "Fighter " + fighter.Id + " has reached the top " + attribute);
			}

			PayMana(user, cost.GetCost(Resource.Mana), Bool(request, "pay"));

			long now = World.Now();
			fighter.Training = true;
			fighter.TrainingAttribute = attribute;
			fighter.Start = now;
			fighter.Finish = now + cost.GetCost(Resource.Time);
			user.Count(MissionChain.TRAIN);

			return new JsonObject { ["player"] = fighter.ToJson() };
		}

		// Shields for the time left; the attribute rises and the rank follows (FighterFinishTrainingCommand)
		private JsonNode FighterFinishTraining(JsonObject request)
		{
			UserState user = GetUser(request);
			FighterState fighter = GetFighter(user, Str(request, "id"));
			if (!fighter.Training)
			{
				throw new GameError(GameError.NOT_ALLOWED, "Fighter " + fighter.Id + " is not training");
			}

			int shields = mDocuments.ConversionValues.Convert(Resource.Time, TimeLeft(fighter.Start, fighter.Finish, World.Now()));
			Pay(user, 0, 0, shields);

			fighter.Training = false;
			fighter.SetAttribute(fighter.TrainingAttribute, fighter.GetAttribute(fighter.TrainingAttribute) + 1);
			fighter.Rank = mWorld.RankOf(fighter);

			return new JsonObject { ["player"] = fighter.ToJson(), ["gems"] = shields };
		}

		// The formation, and the places of the fighters given (none when only the formation changes)
		private JsonNode FighterSetLineUp(JsonObject request)
		{
			UserState user = GetUser(request);
			List<KeyValuePair<FighterState, JsonObject>> places = new List<KeyValuePair<FighterState, JsonObject>>();
			if (request["pl"] is JsonArray lineUp)
			{
				foreach (JsonObject place in lineUp.OfType<JsonObject>())
				{
					places.Add(new KeyValuePair<FighterState, JsonObject>(GetFighter(user, Str(place, "id")), place));
				}
			}

			string formation = Str(request, "str");
			if (Team.ParseFormation(formation) != Formation.None)
			{
				user.Formation = formation;
			}
			foreach (KeyValuePair<FighterState, JsonObject> place in places)
			{
				place.Key.Position = Int(place.Value, "pos");
				place.Key.LinedUp = Bool(place.Value, "lnp");
			}
			return true;
		}

		#endregion

		#region Missions, heroes, ranking, tutorial

		private JsonNode MissionsGet(JsonObject request)
		{
			return Missions(GetUser(request));
		}

		// The reward of a complete mission; the answer is the chain's next mission (an empty one at its end)
		private JsonNode MissionsClaim(JsonObject request)
		{
			UserState user = GetUser(request);
			string id = Str(request, "id");
			MissionChain chain = MissionChain.ALL.FirstOrDefault(x => user.GetMissionLevel(x.Counter) < x.Levels
				&& x.MissionId(user.GetMissionLevel(x.Counter)) == id);
			if (chain == null)
			{
				throw new GameError(GameError.BAD_REQUEST, "No mission " + id);
			}

			int level = user.GetMissionLevel(chain.Counter);
			int count = user.GetCounter(chain.Counter);
			if (count < chain.Objective(level))
			{
				throw new GameError(GameError.NOT_ALLOWED, "Mission " + id + " is not complete");
			}

			if (chain.RewardType == Resource.Gold)
			{
				user.Gold += chain.Reward(level);
			}
			else
			{
				user.Shields += chain.Reward(level);
			}
			level++;
			user.MissionLevels[chain.Counter] = level;

			return (level < chain.Levels) ? chain.ToJson(level, count) : new JsonObject();
		}

		private JsonNode HeroesGet(JsonObject request)
		{
			UserState user = GetUser(request);
			return new JsonArray(HeroOffer.ALL.Select(x => (JsonNode)x.ToJson(user.Fighters.Exists(f => f.Id == x.Id),
				mWorld.RankOf(x.ToFighter(0, false, 0)))).ToArray());
		}

		// A hero in the place of a fighter sold: the hero's price in gold (shields for the gold lacking
		// when allowed) or in shields, and the fighter's sale price in gold (HeroBuyCommand)
		private JsonNode HeroesBuy(JsonObject request)
		{
			UserState user = GetUser(request);
			HeroOffer hero = HeroOffer.ALL.FirstOrDefault(x => x.Id == Str(request, "id"));
			if (hero == null || user.Fighters.Exists(x => x.Id == hero.Id))
			{
				throw new GameError(GameError.NOT_ALLOWED, "Hero " + Str(request, "id") + " cannot be bought");
			}
			FighterState sold = GetFighter(user, Str(request, "player"));

			int goldCost = 0;
			int shieldsCost = 0;
			if (HeroDefinition.ParseCurrency(Str(request, "currency")) == HeroesQuarryCurrency.Gold)
			{
				goldCost = hero.GoldCost;
				if (user.Gold < goldCost && Bool(request, "pay"))
				{
					shieldsCost = mDocuments.ConversionValues.Convert(Resource.Gold, goldCost - user.Gold);
					goldCost = user.Gold;
				}
			}
			else
			{
				shieldsCost = hero.ShieldsCost;
			}
			Pay(user, goldCost, 0, shieldsCost);
			user.Gold += mDocuments.SellFighters.GetPrice(sold.Rank);

			FighterState bought = hero.ToFighter(sold.Position, sold.LinedUp, World.Now());
			bought.Rank = mWorld.RankOf(bought);
			user.Fighters[user.Fighters.IndexOf(sold)] = bought;

			return new JsonObject { ["hero"] = bought.ToJson(), ["player"] = sold.ToJson(), ["gems"] = shieldsCost, ["gold"] = goldCost };
		}

		// The user's league: its users by cups, the user's place, its end and its prizes
		private JsonNode RankingGet(JsonObject request)
		{
			UserState user = GetUser(request);
			XmlElement league = mWorld.League(user.Cups);
			string leagueId = league.GetAttribute("id");
			List<UserState> members = mWorld.Users.Where(x => mWorld.LeagueId(x.Cups) == leagueId)
				.OrderByDescending(x => x.Cups).ThenBy(x => x.Name).ToList();
			XmlElement extra = league["extra"];

			return new JsonObject
			{
				["ranking"] = new JsonObject
				{
					["class"] = leagueId,
					["name"] = league["name"].InnerText,
					["pos"] = members.IndexOf(user) + 1,
					["time"] = long.Parse(league["t"].InnerText),
					["extra"] = new JsonObject
					{
						["gold"] = (extra["gold"] != null) ? int.Parse(extra["gold"].InnerText) : 0,
						["gems"] = (extra["gems"] != null) ? int.Parse(extra["gems"].InnerText) : 0,
						["prize"] = (extra["prize"] != null) ? extra["prize"].InnerText : string.Empty
					},
					["rank"] = new JsonArray(members.Select(x => (JsonNode)new JsonObject
					{
						["u"] = x.Name,
						["c"] = x.Cups,
						["active"] = x.Active,
						["id"] = x.Id
					}).ToArray())
				}
			};
		}

		private JsonNode TutorialSave(JsonObject request)
		{
			UserState user = GetUser(request);
			string step = Str(request, "id");
			if (step.Length == 0)
			{
				throw new GameError(GameError.BAD_REQUEST, "No tutorial step");
			}
			user.Tutorials.Add(step);
			return true;
		}

		private JsonNode TutorialGet(JsonObject request)
		{
			return new JsonArray(GetUser(request).Tutorials.Select(x => (JsonNode)x).ToArray());
		}

		#endregion

		#region Configuration, store, status, Facebook, debug

		private JsonNode ConfigurationVersion(JsonObject request)
		{
			JsonObject versions = new JsonObject();
			foreach (string name in Documents.NAMES)
			{
				versions[name] = mDocuments.GetVersion(name);
			}
			return versions;
		}

		private JsonNode StoreList(JsonObject request)
		{
			GetUser(request);
			return new JsonArray(StoreProduct.ALL.Select(x => (JsonNode)x.ToJson()).ToArray());
		}

		// A purchase with its receipt (the store's signed data and signature) of a product that exists;
		// the promo campaign doubles the shields
		private JsonNode StorePurchase(JsonObject request)
		{
			UserState user = GetUser(request);
			StoreProduct product = StoreProduct.ALL.FirstOrDefault(x => x.Id == Str(request, "id"));
			if (product == null)
			{
				throw new GameError(GameError.BAD_REQUEST, "No product " + Str(request, "id"));
			}
			JsonObject receipt = request["receipt"] as JsonObject;
			if (receipt == null || Str(receipt, "SignedData").Length == 0 || Str(receipt, "Signature").Length == 0)
			{
				throw new GameError(GameError.NOT_ALLOWED, "No receipt for " + product.Id);
			}

			int shields = product.Shields * (mStatus.DoubleShieldsPromo ? 2 : 1);
			user.Shields += shields;
			return new JsonObject { ["id"] = product.Id, ["gems"] = shields };
		}

		private JsonNode GameStatusGet(JsonObject request)
		{
			return new JsonObject
			{
				["enabled"] = mStatus.Enabled,
				["version"] = mStatus.MinimumVersion,
				["iversion"] = mStatus.IosMinimumVersion,
				["banned"] = mStatus.Banned,
				["ios"] = mStatus.IosUrl,
				["adr"] = mStatus.AndroidUrl,
				["title_enabled"] = mStatus.EnabledTitle,
				["message_enabled"] = mStatus.EnabledMessage,
				["button_enabled"] = mStatus.EnabledButton,
				["title_banned"] = mStatus.BannedTitle,
				["message_banned"] = mStatus.BannedMessage,
				["button_banned"] = mStatus.BannedButton,
				["title_version"] = mStatus.VersionTitle,
				["message_version"] = mStatus.VersionMessage,
				["button_version"] = mStatus.VersionButton
			};
		}

		private JsonNode FacebookLink(JsonObject request)
		{
			UserState user = GetUser(request);
			string facebookId = Str(request, "fid");
			if (!Bool(request, "terms") || facebookId.Length == 0)
			{
				throw new GameError(GameError.NOT_ALLOWED, "The terms must be accepted and an account given");
			}
			user.FacebookLinked = true;
			user.FacebookId = facebookId;
			return true;
		}

		private JsonNode DebugDeleteUser(JsonObject request)
		{
			mWorld.DeleteUser(GetUser(request));
			return true;
		}

		#endregion

		#region Helpers

		private UserState GetUser(JsonObject request)
		{
			return mWorld.GetUser(Str(request, "uid"));
		}

		private BuildingState GetBuilding(UserState user, int id)
		{
			BuildingState building = user.Buildings.Find(x => x.Id == id);
			if (building == null)
			{
				throw new GameError(GameError.BAD_REQUEST, "No building " + id);
			}
			return building;
		}

		private FighterState GetFighter(UserState user, string id)
		{
			FighterState fighter = user.Fighters.Find(x => x.Id == id);
			if (fighter == null)
			{
				throw new GameError(GameError.BAD_REQUEST, "No fighter " + id);
			}
			return fighter;
		}

		// The cost of the next point of an attribute: heroes by their own table
		private TrainingCost Cost(FighterState fighter, global::Attribute attribute)
		{
			int level = fighter.GetAttribute(attribute);
			return fighter.IsHero ? mDocuments.TrainHeroes.Cost(fighter.Id, attribute, level) : mDocuments.TrainPlayers.Cost(attribute, level);
		}

		private string CheckName(UserState user, string name)
		{
			if (name.Length == 0)
			{
				throw new GameError(GameError.BAD_REQUEST, "No name");
			}
			if (mWorld.Users.Any(x => x != user && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)))
			{
				throw new GameError(GameError.NAME_TAKEN, "The name " + name + " is taken");
			}
			return name;
		}

		// Mana, and shields for the mana lacking when allowed
		private void PayMana(UserState user, int mana, bool payWithShields)
		{
			int shields = 0;
			if (user.Mana < mana && payWithShields)
			{
				shields = mDocuments.ConversionValues.Convert(Resource.Mana, mana - user.Mana);
				mana = user.Mana;
			}
			Pay(user, 0, mana, shields);
		}

		private static void Pay(UserState user, int gold, int mana, int shields)
		{
			if (user.Gold < gold || user.Mana < mana || user.Shields < shields)
			{
				throw new GameError(GameError.NOT_ENOUGH, "Not enough gold, mana or shields");
			}
			user.Gold -= gold;
			user.Mana -= mana;
			user.Shields -= shields;
		}

		// Whole seconds left, as a process counts them from the start
		private static int TimeLeft(long start, long finish, long now)
		{
			return (int)Math.Max(0, (finish - start) - Math.Max(0, now - start));
		}

		private JsonArray Missions(UserState user)
		{
			return new JsonArray(MissionChain.ALL.Where(x => user.GetMissionLevel(x.Counter) < x.Levels)
				.Select(x => (JsonNode)x.ToJson(user.GetMissionLevel(x.Counter), user.GetCounter(x.Counter))).ToArray());
		}

		private static JsonArray Copy(List<JsonObject> reports)
		{
			return new JsonArray(reports.Select(x => x.DeepClone()).ToArray());
		}

		#endregion
	}
}
