// Plain stand-in of the game's backend: a fighter of a user's team. A hero's id is its hero id.
using System.Text.Json.Nodes;

namespace GameServer
{
	public class FighterState
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public bool IsHero { get; set; }
		public Rank Rank { get; set; }
		public int Attack { get; set; }
		public int Defense { get; set; }
		public int Speed { get; set; }
		public int Health { get; set; }
		public int Position { get; set; }
		public bool LinedUp { get; set; }
		public bool Training { get; set; }
		public Attribute TrainingAttribute { get; set; }
		public long Start { get; set; }
		public long Finish { get; set; }

		public int GetAttribute(Attribute attribute)
		{
			switch (attribute)
			{
				case Attribute.Attack: return Attack;
				case Attribute.Defense: return Defense;
				case Attribute.Speed: return Speed;
				default: return Health;
			}
		}

		public void SetAttribute(Attribute attribute, int value)
		{
			switch (attribute)
			{
				case Attribute.Attack: Attack = value; break;
				case Attribute.Defense: Defense = value; break;
				case Attribute.Speed: Speed = value; break;
				default: Health = value; break;
			}
		}

		// The village reads the name as "n", the combat reads a hero's as "name" and its icon
		public JsonObject ToJson()
		{
			JsonObject node = new JsonObject
			{
				["hero"] = IsHero,
				["trn"] = Training,
				["cls"] = Rank.ToString().ToLowerInvariant(),
				["id"] = Id,
				["n"] = Name,
				["Attack"] = Attack,
				["Defense"] = Defense,
				["Speed"] = Speed,
				["Health"] = Health,
				["pos"] = Position,
				["lnp"] = LinedUp,
				["fi"] = Start,
				["ff"] = Finish,
				["tr"] = TrainPlayers.AttributeToString(TrainingAttribute)
			};
			if (IsHero)
			{
				node["name"] = Name;
				node["icon"] = new JsonObject { ["url"] = string.Empty };
			}
			return node;
		}
	}
}
