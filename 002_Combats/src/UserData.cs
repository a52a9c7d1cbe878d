/*
 * Everything the server keeps of the user's village, read at start: buildings, team, missions,
 * battle reports, completed tutorial steps and the running promotion.
 */
using System.Collections.Generic;

/// <summary>
/// Only holds the references passed to its constructor: nothing is copied or checked for null, and
/// each getter returns the very object it was given, so changes made through a getter are seen by
/// every other holder of that object.
/// </summary>
public class UserData
{
	private List<Building> mBuildings;
	private Team mTeam;
	private List<Mission> mMissions;
	/// <summary>
	/// Attacks on the village, the user's battle reports and the error battles are kept in three
	/// separate lists of the same type.
	/// </summary>
	private List<BattleReport> mVillageAttacks;
	private List<BattleReport> mBattleReports;
	private List<BattleReport> mErrorBattles;
	/// <summary>
	/// A set, so each completed step is held only once.
	/// </summary>
	private HashSet<TutorialStep> mTutorialsCompleted;
	private Promo mPromo;

	public UserData(List<Building> buildings, Team team, List<Mission> missions, List<BattleReport> villageAttacks, List<BattleReport> battleReports, List<BattleReport> errorBattles, HashSet<TutorialStep> tutorialsCompleted, Promo promo)
	{
		mBuildings = buildings;
		mTeam = team;
		mMissions = missions;
		mVillageAttacks = villageAttacks;
		mBattleReports = battleReports;
		mErrorBattles = errorBattles;
		mTutorialsCompleted = tutorialsCompleted;
		mPromo = promo;
	}

	public List<Building> Buildings { get { return mBuildings; } }

	public Team Team { get { return mTeam; } }

	public List<Mission> Missions { get { return mMissions; } }

	public List<BattleReport> VillageAttacks { get { return mVillageAttacks; } }

	public List<BattleReport> BattleReports { get { return mBattleReports; } }

	public List<BattleReport> ErrorBattles { get { return mErrorBattles; } }

	public HashSet<TutorialStep> TutorialsCompleted { get { return mTutorialsCompleted; } }

	public Promo Promo { get { return mPromo; } }
}
