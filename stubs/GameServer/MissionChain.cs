// Plain stand-in of the game's backend: a chain of missions on one counted action. Each level asks
// for a higher total of that action and gives its reward once claimed; then the next level comes.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public class MissionChain
	{
		public static readonly string COLLECT = "collect";
		public static readonly string BUILD = "build";
		public static readonly string TRAIN = "train";
		public static readonly string WIN = "win";

		public static readonly MissionChain[] ALL =
		{
			new MissionChain(COLLECT, "Collector", "Collect resources {0} times", new[] { 1, 5, 20 }, Resource.Gold, new[] { 100, 300, 1000 }),
			new MissionChain(BUILD, "Builder", "Start {0} constructions", new[] { 1, 3, 10 }, Resource.Gold, new[] { 150, 400, 1200 }),
			new MissionChain(TRAIN, "Coach", "Train your fighters {0} times", new[] { 1, 5, 15 }, Resource.Shields, new[] { 5, 10, 25 }),
			new MissionChain(WIN, "Champion", "Win {0} battles", new[] { 1, 5, 20 }, Resource.Shields, new[] { 10, 20, 50 })
		};

		private string mCounter;
		private string mTitle;
		private string mDescription;
		private int[] mObjectives;
		private Resource mRewardType;
		private int[] mRewards;

		public MissionChain(string counter, string title, string description, int[] objectives, Resource rewardType, int[] rewards)
		{
			mCounter = counter;
			mTitle = title;
			mDescription = description;
			mObjectives = objectives;
			mRewardType = rewardType;
			mRewards = rewards;
		}

		public string Counter { get { return mCounter; } }
		public int Levels { get { return mObjectives.Length; } }
		public Resource RewardType { get { return mRewardType; } }

		public string MissionId(int level)
		{
			return mCounter + "-" + (level + 1);
		}

		public int Objective(int level)
		{
			return mObjectives[level];
		}

		public int Reward(int level)
		{
			return mRewards[level];
		}

		/// <summary>
		/// The mission of a level (0 first) with the count done so far, as the client reads it.
		/// </summary>
		public JsonObject ToJson(int level, int count)
		{
			return new JsonObject
			{
				["id"] = MissionId(level),
				["tit"] = mTitle,
				["dsc"] = string.Format(mDescription, mObjectives[level]),
				["enb"] = count >= mObjectives[level],
				["clai"] = false,
				["prg"] = Math.Min(count, mObjectives[level]),
				["obj"] = mObjectives[level],
				["lvl"] = level + 1,
				["rw"] = new JsonObject { ["type"] = mRewardType.ToString(), ["value"] = mRewards[level] }
			};
		}
	}
}
