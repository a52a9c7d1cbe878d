/*
 * Holds the game services demo's state on NPDisabledFeatureDemo: an Inspector-set leaderboard time
 * scope and score cap, plus the current leaderboard and achievement IDs.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class GameServicesDemo : NPDisabledFeatureDemo 
	{
		#region Test variables
		
		// Leaderboard properties
		[SerializeField, Header ("Leaderboard Properties")]
		private eLeaderboardTimeScope	m_timeScope;
		
		private	Leaderboard				m_curLeaderboard;
		private	string					m_curLeaderboardGID;
		private	string					m_curAchievementGID;
		
		/// <summary>
		/// Caps score results at 20 unless changed in the Inspector.
		/// </summary>
		[SerializeField]
		private int						m_maxScoreResults 		= 20;
		
		/// <summary>
		/// Indexes start at -1, pointing at no entry of the empty ID arrays below.
		/// </summary>
		private int						m_curLeaderboardGIDIndex	= -1;
		private int						m_curAchievementGIDIndex	= -1;
		
		private string[]				m_leaderboardGIDList		= new string[0];
		private string[]				m_achievementGIDList		= new string[0];
		
		#endregion
	}
}
