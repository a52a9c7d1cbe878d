/*
 * Serializable player profile with progress, currency, ranking and team. It has no Equals
 * override, so GameManager's potion dictionary matches User keys by reference.
 */
using System;

namespace Combats
{
	[Serializable]
	public class User
	{
		public string id;
		public string name;
		public int level;
		public int exp;
		public int maxExp;
		public int gold;
		public int cups;
		public RankingClass rankingClass;
		public int rankingLevel;
		public Team team;

		
		public User (string id, string name, int level, int exp, int maxExp, int gold, int cups, RankingClass rankingClass, int rankingLevel, Team team)
		{
			this.id = id;
			this.name = name;
			this.level = level;
			this.exp = exp;
			this.maxExp = maxExp;
			this.gold = gold;
			this.cups = cups;
			this.rankingClass = rankingClass;
			this.rankingLevel = rankingLevel;
			this.team = team;
		}
	}
}
