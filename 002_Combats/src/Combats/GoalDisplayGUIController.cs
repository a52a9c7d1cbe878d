/*
 * Keeps running goal totals for the player and the opponent and rewrites both labels on each
 * change. The panel starts hidden, and Show fades it in, waiting out the fade time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// The score of the combat.
	/// </summary>
	public class GoalDisplayGUIController : MonoBehaviour
	{
		public CanvasGroup Panel;
		public Text PlayerGoals;
		public Text OpponentGoals;

		private int mPlayerGoals;
		private int mOpponentGoals;

		void Start()
		{
			Panel.alpha = 0;
			UpdateLabels();
		}

		/// <summary>
		/// The arguments are added to the totals, not set, so pass zero for a side that did not
		/// score.
		/// </summary>
		public void AddGoals(int playerGoals, int opponentGoals)
		{
			mPlayerGoals += playerGoals;
			mOpponentGoals += opponentGoals;
			UpdateLabels();
		}

		public IEnumerator Show(float time)
		{
			Panel.AlphaTo(1, time);
			yield return new WaitForSeconds(time);
		}

		void UpdateLabels()
		{
			PlayerGoals.text = mPlayerGoals.ToString();
			OpponentGoals.text = mOpponentGoals.ToString();
		}
	}
}
