/*
 * The player's fighters and the formation they play in. Setting a new formation raises
 * OnFormationChange.
 */
using System.Collections.Generic;

public class Team
{
	/// <summary>
	/// The text form of each formation; ParseFormation and FormationToString both use these three
	/// constants, so "4-4-2" and Formation.Defensive convert into each other in both directions.
	/// </summary>
	private const string DEFENSIVE = "4-4-2";
	private const string NEUTRAL = "4-3-3";
	private const string OFFENSIVE = "3-5-2";

	/// <summary>
	/// Raised with this team only when the Formation setter gets a value different from the current
	/// one; the formation given to the constructor raises nothing.
	/// </summary>
	public TeamEvent OnFormationChange;

	private Formation mFormation;
	private List<Fighter> mFighters;

	public Team(Formation formation, List<Fighter> fighters)
	{
		mFormation = formation;
		mFighters = fighters;
	}

	/// <summary>
	/// This is the list passed to the constructor, not a copy, so changes made through it change
	/// the team.
	/// </summary>
	public List<Fighter> Fighters { get { return mFighters; } }

	public Formation Formation
	{
		get { return mFormation; }
		set
		{
			if (mFormation != value)
			{
				mFormation = value;
				if (OnFormationChange != null)
				{
					OnFormationChange(this);
				}
			}
		}
	}

	/// <summary>
	/// Puts newFighter in oldFighter's place in the team.
	/// </summary>
	public void Replace(Fighter oldFighter, Fighter newFighter)
	{
		// Only the first entry equal to oldFighter is replaced; when there is none nothing
		// changes, and no event is raised either way.
		int index = mFighters.IndexOf(oldFighter);
		if (index >= 0)
		{
			mFighters[index] = newFighter;
		}
	}

	/// <summary>
	/// The current line-up places of the given fighters.
	/// </summary>
	public static List<LineUp> GenerateLineup(Fighter[] fighters)
	{
		List<LineUp> lineUp = new List<LineUp>();
		for (int i = 0; i < fighters.Length; i++)
		{
			lineUp.Add(new LineUp(fighters[i], fighters[i].Position, fighters[i].IsLinedUp));
		}

		return lineUp;
	}

	/// <summary>
	/// Any other text, null included, gives Formation.None, and FormationToString turns None back
	/// into an empty string.
	/// </summary>
	public static Formation ParseFormation(string formation)
	{
		Formation result;

		switch (formation)
		{
			case DEFENSIVE: result = Formation.Defensive; break;
			case NEUTRAL: result = Formation.Neutral; break;
			case OFFENSIVE: result = Formation.Offensive; break;
			default: result = Formation.None; break;
		}

		return result;
	}

	public static string FormationToString(Formation formation)
	{
		string result = string.Empty;

		switch (formation)
		{
			case Formation.Defensive: result = DEFENSIVE; break;
			case Formation.Neutral: result = NEUTRAL; break;
			case Formation.Offensive: result = OFFENSIVE; break;
			default: break;
		}

		return result;
	}
}
