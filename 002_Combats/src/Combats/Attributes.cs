/*
 * Holds a fighter's combat stats (rank, health, speed, strength, defense) plus training and hero
 * flags and optional hero data. RandomAttributes builds a non-hero, non-training set with a random
 * rank and stats.
 */
using System;
using UnityEngine;

namespace Combats
{

	[Serializable]
	public class Attributes
	{
		public enum Rank
		{
			A,
			B,
			C,
			D
		}

		public bool isTraining;
		public bool isHero;
		public Rank rank;
		public int health;
		public int speed;
		public int strength;
		public int defense;


		public Hero heroInfo;

		public Attributes(bool isTraining, bool isHero, Rank rank, int health, int speed, int strength, int defense, Hero heroInfo)
		{
			this.isTraining = isTraining;
			this.isHero = isHero;
			this.rank = rank;
			this.health = health;
			this.speed = speed;
			this.strength = strength;
			this.defense = defense;
			this.heroInfo = heroInfo;
		}

		public static Attributes RandomAttributes()
		{
			var ranks = Enum.GetValues(typeof(Rank));
			// Picks a rank uniformly from every Rank value; the int overload of Random.Range
			// excludes its upper bound.
			var rank = (Rank)ranks.GetValue(UnityEngine.Random.Range(0, ranks.Length));
			// Each stat is 0 to 9 inclusive, and heroInfo is null since the result is never a
			// hero.
			return new Attributes(false, false, rank, UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10), UnityEngine.Random.Range(0, 10), null);
		}
	}
}
