// Plain stand-in of the game's backend: what the server keeps of a user, in memory.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class UserState
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string CityName { get; set; }
		public string Language { get; set; }
		public int Gold { get; set; }
		public int Mana { get; set; }
		public int Shields { get; set; }
		public int Constructors { get; set; }
		public int Cups { get; set; }
		public int Level { get; set; }
		public int Experience { get; set; }
		public string NotificationsId { get; set; }
		public bool NotificationsEnabled { get; set; }
		public bool Active { get; set; }
		public bool FacebookLinked { get; set; }
		public string FacebookId { get; set; }
		// A base64 PNG, empty for none
		public string Avatar { get; set; }
		// "4-4-2", "4-3-3" or "3-5-2"
		public string Formation { get; set; }
		public int NextBuildingId { get; set; }
		public int NextPotionId { get; set; }

		public List<BuildingState> Buildings { get; } = new List<BuildingState>();
		public List<FighterState> Fighters { get; } = new List<FighterState>();
		// {id, t, i} each
		public List<JsonObject> Potions { get; } = new List<JsonObject>();
		public HashSet<string> Tutorials { get; } = new HashSet<string>();
		// The level reached in each mission chain, and the count of each action the missions ask for
		public Dictionary<string, int> MissionLevels { get; } = new Dictionary<string, int>();
		public Dictionary<string, int> Counters { get; } = new Dictionary<string, int>();
		// Battle reports as the client reads them: own battles, attacks on the village and failed
		// battles (the last two are reported once)
		public List<JsonObject> BattleReports { get; } = new List<JsonObject>();
		public List<JsonObject> VillageAttacks { get; } = new List<JsonObject>();
		public List<JsonObject> ErrorBattles { get; } = new List<JsonObject>();

		public int GetCounter(string counter)
		{
			int count;
			Counters.TryGetValue(counter, out count);
			return count;
		}

		public void Count(string counter)
		{
			Counters[counter] = GetCounter(counter) + 1;
		}

		public int GetMissionLevel(string chain)
		{
			int level;
			MissionLevels.TryGetValue(chain, out level);
			return level;
		}
	}
}
