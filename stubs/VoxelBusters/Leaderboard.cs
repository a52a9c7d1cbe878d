// Stand-in for VoxelBusters Native Plugins: a leaderboard, named by the game services demo.
namespace VoxelBusters.NativePlugins
{
	public class Leaderboard
	{
	}
}
