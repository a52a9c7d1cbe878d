// Stand-in for VoxelBusters Native Plugins: a leaderboard's time scope, named by the game services
// demo.
namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope
	{
	}
}
