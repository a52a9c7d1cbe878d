// Plain stand-in of the game's backend: a building of a user's village. While it is being built
// its level is the one before the construction (-1 for a new building), as the client reads it.
using System.Text.Json.Nodes;

namespace GameServer
{
	public class BuildingState
	{
		public int Id { get; set; }
		public BuildingType Type { get; set; }
		public int Level { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public bool Constructing { get; set; }
		public long Start { get; set; }
		public long Finish { get; set; }
		// Generators only: when it was last harvested (never 0, which the client reads as a plain
		// building) and what it keeps from then
		public long LastHarvest { get; set; }
		public int Stored { get; set; }

		public JsonObject ToJson()
		{
			return new JsonObject
			{
				["bid"] = Id,
				["tid"] = Type.ToString(),
				["x"] = X,
				["y"] = Y,
				["lvl"] = Level,
				["cns"] = Constructing,
				["fi"] = Start,
				["ff"] = Finish,
				["fr"] = LastHarvest,
				["cnt"] = Stored
			};
		}
	}
}
