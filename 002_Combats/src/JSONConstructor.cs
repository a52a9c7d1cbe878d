/*
 * Turns server JSON read through SimpleJSON into the game's model objects, and holds the key
 * strings each parser looks up. List methods walk a node's array children by index and hand each
 * child to a per-item parser. ConstructUserData fans out into BuildingList, ConstructTeam,
 * MissionList, BattleReportList, TutorialsCompleted and GetPromo. The transaction parsers and the
 * request builders' HandleContent methods reuse the same item parsers. Integer Unix-second stamps
 * become DateTime through TimeUtils.UnixTimeStampToDateTime.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static partial class JSONConstructor
{
	//
	// Keys
	//
	public static readonly string QUANTITY = "cnt";
	/// <summary>
	/// Keys are looked up relative to the node each method is given, so one string can mean
	/// different things in different sections. For example, "cnt" is QUANTITY under the user's
	/// currencies and STORED_QUANTITY on a building, and "t" is both TIME and BUNDLE_OS.
	/// </summary>
	public static readonly string TIME = "t";
	
	// User
	public static readonly string DEVICE_ID = "uid";
	public static readonly string NAME = "usn";
	public static readonly string CITY_NAME = "ctn";
	public static readonly string LANGUAGE = "lg";
	/// <summary>
	/// SHIELDS, GOLD, MANA and CUPS name nested objects whose amount sits under QUANTITY, while
	/// CONSTRUCTORS is read on the user node as a plain integer.
	/// </summary>
	public static readonly string SHIELDS = "gems";
	public static readonly string CONSTRUCTORS = "cns";
	public static readonly string GOLD = "gold";
	public static readonly string MANA = "mana";
	
	/// <summary>
	/// Names a nested object whose NOTIFICATIONS_ID and NOTIFICATIONS_ENABLED members ConstructUser
	/// reads.
	/// </summary>
	public static readonly string NOTIFICATIONS = "ntf";
	public static readonly string NOTIFICATIONS_ID = "did";
    public static readonly string NOTIFICATIONS_ENABLED = "enabled";
	
	/// <summary>
	/// USER_RANK is an object whose USER_RANK_CLASS member Ranking.ParseClass splits into a class
	/// and a level.
	/// </summary>
	public static readonly string USER_RANK = "rank";
	public static readonly string USER_RANK_CLASS = "cls";
	public static readonly string CUPS = "cups";
	
	public static readonly string FACEBOOK = "facebook";
	
	// User data
    public static readonly string BUILDINGS = "buildings";
    public static readonly string FIGHTERS = "players";
    public static readonly string BATTLE_REPORTS = "battles";
    public static readonly string MISSIONS = "missions";
    public static readonly string VILLAGE_ATTACKS = "battles_attacks";
    /// <summary>
    /// ERROR_BATTLE goes through the same BattleReportList as BATTLE_REPORTS, giving UserData a
    /// second list of reports in the same shape.
    /// </summary>
    public static readonly string ERROR_BATTLE = "error_battle";
	public static readonly string TUTORIALS = "tutorials";
	public static readonly string PROMO = "promo";
	public static readonly string AVATAR = "avatar";

	// Buildings
	public static readonly string BUILDING_LIST = "bd";
    public static readonly string BUILDING_ID = "bid";
    public static readonly string BUILDING_X = "x";
    public static readonly string BUILDING_Y = "y";
	public static readonly string LEVEL = "lvl";
    /// <summary>
    /// BEING_BUILT shares "cns" with CONSTRUCTORS; they do not clash because one is read on a
    /// building node and the other on the user node.
    /// </summary>
    public static readonly string BEING_BUILT = "cns";
    /// <summary>
    /// INITIAL_TIME and FINAL_TIME hold Unix-second stamps; Fighter reads the same two keys on
    /// fighter nodes.
    /// </summary>
    public static readonly string INITIAL_TIME = "fi";
    public static readonly string FINAL_TIME = "ff";
	
	/// <summary>
	/// A non-zero LAST_HARVEST_TIME is what makes Building return a ResourceGenerator instead of a
	/// plain Building.
	/// </summary>
	public static readonly string LAST_HARVEST_TIME = "fr";
	public static readonly string BUILDING_TYPE = "tid";
	public static readonly string STORED_QUANTITY = "cnt";
	public static readonly string SHIELDS_SPENT = "gems";
	public static readonly string BUILDING = "building";

	// Fighters
	public static readonly string IS_HERO = "hero";
	public static readonly string IS_TRAINING = "trn";

	/// <summary>
	/// RANK, HERO_RANK and USER_RANK_CLASS all read "cls" but feed different parsers:
	/// TrainPlayers.ParseRank for fighters and heroes, Ranking.ParseClass for the user.
	/// </summary>
	public static readonly string RANK = "cls";
	public static readonly string FIGHTER_ID = "id";
	public static readonly string FIGHTER_NAME = "n";
	public static readonly string ATTACK = "Attack";
	public static readonly string DEFENSE = "Defense";
	public static readonly string SPEED = "Speed";
	public static readonly string HEALTH = "Health";
	public static readonly string POSITION = "pos";
	public static readonly string IS_LINED_UP = "lnp";
	public static readonly string ATTRIBUTE_TRAINING = "tr";
	
	public static readonly string FIGHTER = "player";

	// Team
	public static readonly string FIGHTERS_LIST = "pl";
	/// <summary>
	/// The text under FORMATION is turned into a Formation by Team.ParseFormation.
	/// </summary>
	public static readonly string FORMATION = "str";
	
	// Heroes
    public static readonly string HERO_ID = "id";
    public static readonly string HERO_CURRENCY = "currency";
	public static readonly string HERO_EXCLUDED = "excluded";
    public static readonly string HERO_NAME = "name";
	public static readonly string HERO_RANK = "cls";
    public static readonly string HERO_HEALTH = "Health";
    public static readonly string HERO_SPEED = "Speed";
    public static readonly string HERO_ATTACK = "Attack";
    public static readonly string HERO_DEFENSE = "Defense";
	public static readonly string HERO_UNLOCK_LEVEL = "unlock";
	/// <summary>
	/// Both HERO_SHIELDS_COST and HERO_GOLD_COST are read for every hero; HeroDefinition picks one
	/// of them as the price according to the currency.
	/// </summary>
	public static readonly string HERO_SHIELDS_COST = "prc";
	public static readonly string HERO_GOLD_COST = "gold";
    public static readonly string HERO_TIER = "tier";
	
	/// <summary>
	/// HERO_BOUGHT and FIGHTER_SOLD each hold a whole fighter object, parsed by Fighter.
	/// </summary>
	public static readonly string HERO_BOUGHT = "hero";
	public static readonly string FIGHTER_SOLD = "player";
	
	public static readonly string SHIELDS_SPENT_ON_HERO = "gems";
    public static readonly string GOLD_SPENT_ON_HERO = "gold";

	// Missions
    public static readonly string MISSION_ID = "id";
	public static readonly string TITLE = "tit";
    public static readonly string DESCRIPTION = "dsc";
    public static readonly string CAN_BE_CLAIMED = "enb";
    public static readonly string HAS_BEEN_CLAIMED = "clai";
    public static readonly string PROGRESS = "prg";
    public static readonly string OBJECTIVE = "obj";
	public static readonly string MISSION_LEVEL = "lvl";
    public static readonly string REWARDS = "rw";
    public static readonly string REWARD_TYPE = "type";
    public static readonly string REWARD_QUANTITY = "value";
    public static readonly string OPPONENT_NAME = "on";
	public static readonly string OPPONENT_LEVEL = "olvl";
	public static readonly string OPPONENT_CUPS = "ocups";
	public static readonly string LOST_CUPS = "lcups";
	public static readonly string LOST_GOLD = "lgold";
    public static readonly string RESULT = "res";
    /// <summary>
    /// TIMESTAMP ("date") is read on report nodes and also by ConstructTeam on the team node.
    /// </summary>
    public static readonly string TIMESTAMP = "date";
    public static readonly string LOCAL_SCORE = "lscr";
    public static readonly string VISITOR_SCORE = "vscr";
	public static readonly string OPPONENT_LEAGUE = "orank";
	public static readonly string IS_VILLAGE_ATTACK = "attack";
	public static readonly string IS_OPPONENT_ACTIVE = "oactive";
	public static readonly string OPPONENT_ID = "oid";

	// Ranking
	public static readonly string RANKING = "ranking";
	public static readonly string EXTRA = "extra";
	public static readonly string GOLD_REWARD = "gold";
	public static readonly string SHIELDS_REWARD = "gems";
	public static readonly string PRIZE_TEXT = "prize";
	/// <summary>
	/// The value under TIMELEFT is converted as a Unix-second stamp into a DateTime.
	/// </summary>
	public static readonly string TIMELEFT = "time";
	public static readonly string CLASS = "class";
	public static readonly string RANKING_NAME = "name";
	/// <summary>
	/// USER_LIST shares "rank" with USER_RANK; here it names the array of entries inside the
	/// ranking node.
	/// </summary>
	public static readonly string USER_LIST = "rank";
	public static readonly string RANKING_USERNAME = "u";
	public static readonly string RANKING_CUPS = "c";
	public static readonly string RANKING_ACTIVE = "active";
	public static readonly string RANKING_USER_ID = "id";
	public static readonly string USER_POSITION_IN_RANKING = "pos";

    // Configuration
	public static readonly string TRAIN_PLAYERS = "TrainPlayers";
	public static readonly string TRAIN_HEROES = "TrainHeroes";
    public static readonly string BUILDINGS_VERSION = "Buildings";
	public static readonly string TEXTS = "Texts";
	public static readonly string CONVERSION_VALUES = "conversionValues";
    public static readonly string CONSTRUCTORS_CONFIGURATION = "Constructors";
	public static readonly string HEROES_BUNDLE = "heroesBundle";
	public static readonly string SELL_FIGHTERS = "sellFighters";
	public static readonly string RANKINGS = "Rankings";

    public static readonly string ENABLED = "enabled";
    public static readonly string BUNDLE_DESCRIPTION = "description";
    public static readonly string BUNDLE_TITLE = "title";
    public static readonly string PRICE = "price";
    /// <summary>
    /// BUNDLE_OS is passed to StoreBundle as the node read under "t".
    /// </summary>
    public static readonly string BUNDLE_OS = "t";
    public static readonly string BUNDLE_ID = "id";
    public static readonly string SHIELDS_AMOUNT = "value";
    public static readonly string SPRITE_NAME = "pic";

    // Shields
    public static readonly string SHIELDS_BOUGHT = "gems";

    // Store
    public static readonly string PRODUCT_ID = "id";

    // Game status
    private static readonly string GAME_ENABLED = "enabled";
    private static readonly string MINIMUM_VERSION = "version";
	private static readonly string IOS_MINIMUM_VERSION = "iversion";
	private static readonly string BANNED = "banned";
	private static readonly string IOS_URL = "ios";
	private static readonly string ANDROID_URL = "adr";
	private static readonly string ENABLED_TITLE = "title_enabled";
	private static readonly string ENABLED_MESSAGE = "message_enabled";
	private static readonly string ENABLED_BUTTON = "button_enabled";
	private static readonly string BANNED_TITLE = "title_banned";
	private static readonly string BANNED_MESSAGE = "message_banned";
	private static readonly string BANNED_BUTTON = "button_banned";
	private static readonly string VERSION_TITLE = "title_version";
	private static readonly string VERSION_MESSAGE = "message_version";
	private static readonly string VERSION_BUTTON = "button_version";

	private static readonly string URL = "url";
	/// <summary>
	/// IS_2X1 is a boolean flag that GetPromo turns into a PromoCampaign value.
	/// </summary>
	private static readonly string IS_2X1 = "is_promo";
	
		
    //
    // User
    //
    public static User ConstructUser(JSONNode userNode)
    {
		// Ranking.ParseClass fills both the class and the level from the single rank.cls value
		// through out parameters, so both are declared before the call.
		int rankLevel;
		RankingClass rankClass;
		Ranking.ParseClass(userNode[USER_RANK][USER_RANK_CLASS], out rankClass, out rankLevel);

        // Currencies and cups are nested objects read through [key][QUANTITY], while CONSTRUCTORS
        // and FACEBOOK are flat values. The argument order must match the User constructor's
        // parameter order.
        User user = new User(
			userNode[DEVICE_ID].Value,
            userNode[NAME].Value,
			rankClass, rankLevel, userNode[CUPS][QUANTITY].AsInt,
			userNode[CITY_NAME].Value,
            userNode[LANGUAGE].Value,
            userNode[SHIELDS][QUANTITY].AsInt,
            userNode[CONSTRUCTORS].AsInt,
            userNode[GOLD][QUANTITY].AsInt,
			userNode[MANA][QUANTITY].AsInt,
			userNode[NOTIFICATIONS][NOTIFICATIONS_ID],
            userNode[NOTIFICATIONS][NOTIFICATIONS_ENABLED].AsBool,
			userNode[FACEBOOK].AsBool);

        return user;
    }
	
	//
    // User data
    //
    public static UserData ConstructUserData(JSONNode dataNode)
    {
        // Each section of the data node goes to its own parser. The two report lists may hold null
        // entries, because BattleReport returns null for an empty report object.
        UserData userData = new UserData(
            BuildingList(dataNode[BUILDINGS]),
            ConstructTeam(dataNode[FIGHTERS]),
            MissionList(dataNode[MISSIONS]),
            VillageAttackList(dataNode[VILLAGE_ATTACKS]),
            BattleReportList(dataNode[BATTLE_REPORTS]),
            BattleReportList(dataNode[ERROR_BATTLE]),
			TutorialsCompleted(dataNode[TUTORIALS]),
			GetPromo(dataNode[PROMO]));

        return userData;
    }

	// The ids of the completed steps, as Tutorial.ToString writes them
	public static HashSet<TutorialStep> TutorialsCompleted(JSONNode node)
	{
		HashSet<TutorialStep> tutorialsCompleted = new HashSet<TutorialStep>();

		// A HashSet keeps each step once, so a step listed twice counts as one completion.
		for (int i = 0; i < node.Count; ++i)
		{
			tutorialsCompleted.Add(Tutorial.ParseTutorialStep(node[i].Value));
		}

		return tutorialsCompleted;
	}
	
	/// <summary>
	/// AVATAR holds image bytes encoded as Base64; a null or empty value returns null instead of a
	/// texture. The 2x2 size is only a starting size, because Texture2D.LoadImage resizes the
	/// texture to the decoded image. A string that is not valid Base64 makes
	/// Convert.FromBase64String throw a FormatException.
	/// </summary>
	public static Texture2D GetAvatar(JSONNode node)
	{
		Texture2D texture = null;
		
		string url = node[AVATAR];
		
		if (!String.IsNullOrEmpty(url)) {
			texture = new Texture2D(2, 2);
			texture.LoadImage(Convert.FromBase64String(url));
		}

		return texture;
	}

    //
    // Buildings
    //
    public static List<Building> BuildingList(JSONNode node)
    {
        List<Building> buildingList = new List<Building>();

        DateTime timestamp = TimeUtils.UnixTimeStampToDateTime(node[TIME].AsInt);

        // The building array sits under BUILDING_LIST ("bd") inside the node, not at its top
        // level; each element goes through Building.
        JSONNode buildingListNode = node[BUILDING_LIST];
        for (int i = 0; i < buildingListNode.Count; ++i)
        {
            buildingList.Add(Building(buildingListNode[i]));
        }
        return buildingList;
    }

    /// <summary>
    /// Returns a ResourceGenerator typed as Building when the harvest stamp is set.
    /// ResourceCollectBuilder relies on this when it casts the result with as.
    /// </summary>
    public static Building Building(JSONNode buildingNode)
    {
		Building building;
		
		// The harvest stamp decides the branch. For example, fr = 0 gives a plain Building, and fr
		// = 1500000000 gives a generator whose last harvest is that Unix second.
		int lastHarvestTimeStamp = buildingNode[LAST_HARVEST_TIME].AsInt;
		
		if (lastHarvestTimeStamp == 0) {
			building = new Building(
				buildingNode[BUILDING_ID].AsInt,
				BuildingsConfiguration.ParseBuildingType(buildingNode[BUILDING_TYPE].Value),
				buildingNode[LEVEL].AsInt,
				new int2(
		            buildingNode[BUILDING_X].AsInt,
		            buildingNode[BUILDING_Y].AsInt),
		        buildingNode[BEING_BUILT].AsBool,
				TimeUtils.UnixTimeStampToDateTime(buildingNode[INITIAL_TIME].AsInt),
				TimeUtils.UnixTimeStampToDateTime(buildingNode[FINAL_TIME].AsInt));
		}
		else {
			BuildingType type = BuildingsConfiguration.ParseBuildingType(buildingNode[BUILDING_TYPE].Value);
			
			Resource resource;
			
            // Only ManaExtractor yields Mana; GoldMine and every other type fall to the shared
            // default and yield Gold. A generator type producing a third resource needs its own
            // case here.
            switch(type)
            {
                case BuildingType.GoldMine:
                default:
                    resource = Resource.Gold;
                    break;
                case BuildingType.ManaExtractor:
                    resource = Resource.Mana;
                    break;
            }
			
			// Takes the same leading arguments as a plain Building, then the resource, the last
			// harvest time and the stored amount read under "cnt".
			building = new ResourceGenerator(
				buildingNode[BUILDING_ID].AsInt,
				type,
				buildingNode[LEVEL].AsInt,
				new int2(
		            buildingNode[BUILDING_X].AsInt,
		            buildingNode[BUILDING_Y].AsInt),
		        buildingNode[BEING_BUILT].AsBool,
				TimeUtils.UnixTimeStampToDateTime(buildingNode[INITIAL_TIME].AsInt),
				TimeUtils.UnixTimeStampToDateTime(buildingNode[FINAL_TIME].AsInt),
				resource,
				TimeUtils.UnixTimeStampToDateTime(lastHarvestTimeStamp),
				buildingNode[STORED_QUANTITY].AsInt
			);
		}		
        return building;
    }
	
	/// <summary>
	/// Pairs the building found under BUILDING with the shields (gems) spent on it.
	/// </summary>
	public static BuildingTransaction BuildingTransaction(JSONNode transactionNode)
	{
		return new BuildingTransaction(
			Building(transactionNode[BUILDING]),
			transactionNode[SHIELDS_SPENT].AsInt
		);
	}
	
	

    //
    // MyTeam
    //
    public static Team ConstructTeam(JSONNode teamNode)
    {
		Team team;
		
		Formation formation = Team.ParseFormation(teamNode[FORMATION].Value);
		
		// The team-level "date" stamp is converted once and passed to FightersList.
		DateTime timestamp = TimeUtils.UnixTimeStampToDateTime(teamNode[TIMESTAMP].AsInt);

	    List<Fighter> fightersList = FightersList(teamNode[FIGHTERS_LIST], timestamp);
		
		team = new Team(formation, fightersList);
		
        return team;
    }

    /// <summary>
    /// Parses each array element with Fighter in index order, so the list order follows the JSON
    /// array.
    /// </summary>
    public static List<Fighter> FightersList(JSONNode fightersNode, DateTime timestamp)
    {
        List<Fighter> fightersList = new List<Fighter>();

		for(int i = 0;i < fightersNode.Count; ++i)
		{
			fightersList.Add( Fighter(fightersNode[i]) );
		}

        return fightersList;
    }

    /// <summary>
    /// The argument order must follow the Fighter constructor. ATTRIBUTE_TRAINING is handed to
    /// TrainPlayers.ParseAttribute as a node rather than as text, and the two times reuse the
    /// building keys fi and ff.
    /// </summary>
    public static Fighter Fighter(JSONNode fighterNode)
    {
        Fighter fighter = new Fighter(
            fighterNode[IS_HERO].AsBool,
            fighterNode[IS_TRAINING].AsBool,
			TrainPlayers.ParseRank(fighterNode[RANK].Value),
            fighterNode[FIGHTER_ID].Value,
			fighterNode[FIGHTER_NAME].Value,
            fighterNode[ATTACK].AsInt,
            fighterNode[DEFENSE].AsInt,
            fighterNode[SPEED].AsInt,
            fighterNode[HEALTH].AsInt,
            fighterNode[POSITION].AsInt,
            fighterNode[IS_LINED_UP].AsBool,
			TimeUtils.UnixTimeStampToDateTime(fighterNode[INITIAL_TIME].AsInt),
			TimeUtils.UnixTimeStampToDateTime(fighterNode[FINAL_TIME].AsInt),
			TrainPlayers.ParseAttribute( fighterNode[ATTRIBUTE_TRAINING] )
		);

        return fighter;
    }
	
	/// <summary>
	/// Pairs the fighter under FIGHTER ("player") with the shields spent, read from the same "gems"
	/// key as BuildingTransaction.
	/// </summary>
	public static FighterTransaction FighterTransaction(JSONNode transactionNode)
	{
		return new FighterTransaction(
			Fighter(transactionNode[FIGHTER]),
			transactionNode[SHIELDS_SPENT].AsInt
		);
	}

	
	// Heroes
    public static List<HeroDefinition> HeroDefinitionList(JSONNode node)
    {
        List<HeroDefinition> heroDefinitionList = new List<HeroDefinition>();

        for (int i = 0; i < node.Count; ++i)
        {
            heroDefinitionList.Add(HeroDefinition(node[i]));
        }

        return heroDefinitionList;
    }

    /// <summary>
    /// Both costs are always read. The price is the gold cost when the currency is Gold and the
    /// shields cost otherwise, and both raw costs are passed too. For example, currency Gold with
    /// gold 500 and prc 20 gives price 500, with 20 and 500 kept alongside.
    /// </summary>
    public static HeroDefinition HeroDefinition(JSONNode node)
    {
        // global:: is needed because, inside this class, the name HeroDefinition also names this
        // method, so the type's static members must be reached from the global namespace.
        HeroesQuarryCurrency currency = global::HeroDefinition.ParseCurrency(node[HERO_CURRENCY]);
        
        int goldCost = node[HERO_GOLD_COST].AsInt;
        int shieldsCost = node[HERO_SHIELDS_COST].AsInt;
        
        HeroDefinition	heroDefinition = new HeroDefinition(
            node[HERO_ID],
			node[HERO_EXCLUDED].AsBool,
            node[HERO_UNLOCK_LEVEL].AsInt,
            global::HeroDefinition.ParseTier(node[HERO_TIER]),
            node[HERO_NAME],
			TrainPlayers.ParseRank(node[HERO_RANK]),
            node[HERO_HEALTH].AsInt,
            node[HERO_SPEED].AsInt,
            node[HERO_ATTACK].AsInt,
            node[HERO_DEFENSE].AsInt,
            currency,
            (currency == HeroesQuarryCurrency.Gold) ? goldCost : shieldsCost,
            shieldsCost,
            goldCost
        );

        return heroDefinition;
    }

    /// <summary>
    /// Parses the hero under HERO_BOUGHT and the fighter under FIGHTER_SOLD separately with
    /// Fighter, plus the shields and gold spent.
    /// </summary>
    public static HeroTransaction HeroTransaction(JSONNode node)
    {
        HeroTransaction heroTransaction = new HeroTransaction(
	        Fighter( node[HERO_BOUGHT] ),
			Fighter( node[FIGHTER_SOLD] ),
	        node[SHIELDS_SPENT_ON_HERO].AsInt,
			node[GOLD_SPENT_ON_HERO].AsInt
	    );

        return heroTransaction;
    }

    //
    // Challenge
    //
	public static List<Mission> MissionList(JSONNode missionsNode)
	{
		List<Mission> missionList = new List<Mission>();

		for(int i = 0; i < missionsNode.Count; ++i)
		{
			missionList.Add( Mission(missionsNode[i]) );
		}
		
		return missionList;
	}
	
    /// <summary>
    /// Rewards come as a nested object that ExtractRewards reduces to one resource and one amount,
    /// unpacked into the last two constructor arguments.
    /// </summary>
    public static Mission Mission(JSONNode missionNode)
    {
		Mission mission;
		
	    KeyValuePair<Resource, int> rewards = ExtractRewards(missionNode[REWARDS]);

        mission = new Mission(
			missionNode[MISSION_ID].Value,
			missionNode[TITLE].Value,
            missionNode[DESCRIPTION].Value,
            missionNode[CAN_BE_CLAIMED].AsBool,
			missionNode[HAS_BEEN_CLAIMED].AsBool,
			missionNode[PROGRESS].AsInt,
            missionNode[OBJECTIVE].AsInt,
			missionNode[MISSION_LEVEL].AsInt,
            rewards.Key,
            rewards.Value
        );

        return mission;
    }

    /// <summary>
    /// Reads a single reward. The REWARD_TYPE text becomes a Resource via
    /// BuildingsConfiguration.ParseResource and REWARD_QUANTITY gives its amount, so a value of 50
    /// yields (resource, 50).
    /// </summary>
    private static KeyValuePair<Resource, int> ExtractRewards(JSONNode rewards)
    {
        KeyValuePair<Resource, int> pair = new KeyValuePair<Resource, int>
		(
            BuildingsConfiguration.ParseResource(rewards[REWARD_TYPE].Value),
            rewards[REWARD_QUANTITY].AsInt
		);
		
	    return pair;		
	}

    //
    // Attacks
    //
	public static List<BattleReport> VillageAttackList(JSONNode attacksNode)
	{
		List<BattleReport> battleList = new List<BattleReport>();

		for(int i = 0; i < attacksNode.Count; ++i)
		{
			// Empty elements come back from BattleReport as null and are still added, so the list
			// length always equals the array length.
			battleList.Add( BattleReport(attacksNode[i]) );
		}
		
		return battleList;
	}
	
	/// <summary>
	/// Handles elements the same way as VillageAttackList; ConstructUserData uses it for both the
	/// battle and error-battle sections.
	/// </summary>
	public static List<BattleReport> BattleReportList(JSONNode reportsNode)
	{
		List<BattleReport> battleList = new List<BattleReport>();

		for(int i = 0; i < reportsNode.Count; ++i)
		{
			battleList.Add( BattleReport(reportsNode[i]) );
		}
		
		return battleList;
	}

    public static BattleReport BattleReport(JSONNode report)
    {
		BattleReport battleReport = null;
		
		// Count > 0 means the node has at least one child. An empty object or array yields null,
		// which callers must expect.
		if (report.Count > 0) {
	        battleReport = new BattleReport(
				report[OPPONENT_NAME].Value,
				report[OPPONENT_LEVEL].AsInt,
				report[OPPONENT_CUPS].AsInt,
				report[LOST_CUPS].AsInt,
				report[LOST_GOLD].AsInt,
				report[RESULT].AsInt,
	            TimeUtils.UnixTimeStampToDateTime(report[TIMESTAMP].AsInt),
	            report[LOCAL_SCORE].AsInt,
				report[VISITOR_SCORE].AsInt,
				report[OPPONENT_LEAGUE].Value,
				report[IS_VILLAGE_ATTACK].AsBool,
				report[IS_OPPONENT_ACTIVE].AsBool,
				report[OPPONENT_ID].Value
	        );
		}
		
        return battleReport;
    }

    //
    // Ranking
    //
    public static Ranking RankingGet(JSONNode content)
    {
		Ranking ranking;
	    // All ranking data sits under the RANKING child of the response, not at its top level.
	    JSONNode rankingNode = content[RANKING];

		int rank;
		RankingClass rankingClass;
		// CLASS is split into a RankingClass and a numeric level through out parameters, as in
		// ConstructUser.
		Ranking.ParseClass(rankingNode[CLASS], out rankingClass, out rank);

		// The reward amounts and prize text come from the nested EXTRA object, and the user list
		// is parsed last through RankingUserList.
		ranking = new Ranking(
			rankingNode[EXTRA][GOLD_REWARD].AsInt,
			rankingNode[EXTRA][SHIELDS_REWARD].AsInt,
			rankingNode[EXTRA][PRIZE_TEXT],
			rankingClass,
			rank,
			rankingNode[RANKING_NAME],
			rankingNode[USER_POSITION_IN_RANKING].AsInt,
			TimeUtils.UnixTimeStampToDateTime(rankingNode[TIMELEFT].AsInt),
			RankingUserList(rankingNode[USER_LIST])
		);

		return ranking;
    }

    public static List<RankingEntry> RankingUserList(JSONNode content)
    {
        List<RankingEntry> userList = new List<RankingEntry>();

        for (int i = 0; i < content.Count; ++i)
        {
	        userList.Add(RankingUser(content[i]));
        }

        return userList;
    }

    public static RankingEntry RankingUser(JSONNode content)
    {
        // Username and id are passed straight from the entry node, while cups and the active flag
        // are converted with AsInt and AsBool.
        return new RankingEntry(
            content[RANKING_USERNAME],
            content[RANKING_CUPS].AsInt,
            content[RANKING_ACTIVE].AsBool,
			content[RANKING_USER_ID]
        );
    }
	
	public static Promo GetPromo(JSONNode node)
	{
		// Only a true is_promo gives DoubleShields_2x1; any other value gives
		// PromoCampaign.Unknown. The URL is passed through as read.
		Promo promo = new Promo(node[URL], node[IS_2X1].AsBool ? PromoCampaign.DoubleShields_2x1 : PromoCampaign.Unknown);
		
		return promo;
	}

    //
    // Configuration Versions
    //
    public static ConfigurationVersion ConfigurationVersion(JSONNode node)
    {
		
        // Each argument is one section's version number, and the order must match the
        // ConfigurationVersion constructor.
        return new ConfigurationVersion(
            node[TRAIN_PLAYERS].AsInt,
            node[TRAIN_HEROES].AsInt,
            node[BUILDINGS_VERSION].AsInt,
            node[TEXTS].AsInt,
            node[CONVERSION_VALUES].AsInt,
            node[CONSTRUCTORS_CONFIGURATION].AsInt,
            node[HEROES_BUNDLE].AsInt,
			node[SELL_FIGHTERS].AsInt,
			node[RANKINGS].AsInt
        );
    }

    //
    // Store Bundle
    //
    public static StoreBundle StoreBundle(JSONNode dataNode)
    {
        // The price is read as a float; the text fields, including BUNDLE_OS, are passed straight
        // from the node.
        return new StoreBundle(
            dataNode[ENABLED].AsBool,
            dataNode[BUNDLE_DESCRIPTION],
            dataNode[BUNDLE_TITLE],
            dataNode[PRICE].AsFloat,
            dataNode[BUNDLE_OS],
            dataNode[BUNDLE_ID],
            dataNode[SHIELDS_AMOUNT].AsInt,
            dataNode[SPRITE_NAME]            
        );
    }
    
    public static List<StoreBundle> StoreBundleList(JSONNode dataNode)
    {
        List<StoreBundle> storeBundleList = new List<StoreBundle>();

        // Bundles keep the order of the JSON array.
        for (int i = 0; i < dataNode.Count; ++i) 
        {
            storeBundleList.Add(StoreBundle(dataNode[i]));
        }

        return storeBundleList;
    }

    //
    // Shields
    //
    public static ShieldsTransaction ShieldsTransaction(JSONNode dataNode)
    {
        // Pairs the purchased product id with the number of shields bought.
        ShieldsTransaction shieldsTransaction = new ShieldsTransaction(
            dataNode[PRODUCT_ID],
            dataNode[SHIELDS_BOUGHT].AsInt    
        );

        return shieldsTransaction;
    }

    //
    // Game status
    //
    public static GameStatus GameStatus(JSONNode node)
    {
        // Android and iOS minimum versions and store links are read separately. The nine text
        // fields follow in enabled, banned, version order, three each (title, message, button).
        GameStatus gameStatus = new GameStatus(
			node[GAME_ENABLED].AsBool,
			node[MINIMUM_VERSION],
			node[IOS_MINIMUM_VERSION],
			node[BANNED].AsBool,
			node[IOS_URL],
            node[ANDROID_URL],
			node[ENABLED_TITLE],
			node[ENABLED_MESSAGE],
			node[ENABLED_BUTTON],
			node[BANNED_TITLE],
			node[BANNED_MESSAGE],
			node[BANNED_BUTTON],
			node[VERSION_TITLE],
			node[VERSION_MESSAGE],
			node[VERSION_BUTTON]
        );

        return gameStatus;
    }
}
