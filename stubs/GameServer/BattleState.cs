// Plain stand-in of the game's backend: a battle between a user and the opponent it chose, from
// /battle/start to /battle/end, with the loot the opponent's view promised.
namespace GameServer
{
	public class BattleState
	{
		public string Id { get; set; }
		public string UserId { get; set; }
		public string OpponentId { get; set; }
		public int RewardGold { get; set; }
		public int RewardCups { get; set; }
		public bool Ended { get; set; }
	}
}
