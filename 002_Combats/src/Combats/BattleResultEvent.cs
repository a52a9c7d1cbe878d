using UnityEngine.Events;

namespace Combats
{
	/// <summary>
	/// Raised when the battle's loot arrives, with the local (opponent) and the visitor (player) score.
	/// </summary>
	[System.Serializable]
	public class BattleResultEvent : UnityEvent<int, int>
	{
	}
}
