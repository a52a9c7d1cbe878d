/*
 * Keeps one side's running point total from AddPoints. FillBar then turns that total into dice and
 * animates the bar and dice label up to that count, and CleanUp zeroes the state and labels
 * between uses. DiceCount is computed only when FillBar starts, so it reads 0 or a stale count
 * before then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Combats
{
	/// <summary>
	/// One side's dice bar: gathers the fighters' attribute points and turns every started group of
	/// points into a die.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class DiceBarGUIController : MonoBehaviour
	{
		public static int POINTS_PER_DIE = 5;
		public static float HIGHLIGHT_SCALE = 1.5f;

		[Header("GUI Stuff")]
		public Text AttributeSum;
		public Text DiceAmount;
		public Image Fill;
		public Image RoleIcon;
		public Sprite AttackIcon;
		public Sprite DefenseIcon;

		private int mPoints;
		private int mDiceCount;

		public int DiceCount
		{
			get { return mDiceCount; }
		}

		public void CleanUp()
		{
			mPoints = 0;
			mDiceCount = 0;
			AttributeSum.text = "0";
			DiceAmount.text = "0";
			Fill.fillAmount = 0;
			DiceAmount.transform.localScale = Vector3.one;
		}

		public void SetAttacker()
		{
			RoleIcon.overrideSprite = AttackIcon;
		}

		public void SetDefender()
		{
			RoleIcon.overrideSprite = DefenseIcon;
		}

		public void AddPoints(int points)
		{
			mPoints += points;
			AttributeSum.text = mPoints.ToString();
		}

		/// <summary>
		/// Fills the bar with the points gathered, counting the dice they give.
		/// </summary>
		public IEnumerator FillBar(float time)
		{
			// Every started group of points counts as a die: 12 points at 5 per die gives
			// ceil(2.4) = 3 dice, and 0 points gives 0.
			mDiceCount = Mathf.CeilToInt(mPoints / (float)POINTS_PER_DIE);
			// The capacity is the points that the whole dice hold, so 12 points fill 12/15 of the
			// bar. The floor of 1 keeps the division defined when there are no points.
			var capacity = Mathf.Max(1, mDiceCount * POINTS_PER_DIE);
			var elapsed = 0f;

			while (elapsed < time)
			{
				elapsed += Time.deltaTime;
				var points = mPoints * Mathf.Min(1f, elapsed / time);
				Fill.fillAmount = points / capacity;
				// The label counts dice as the points rise, so it ticks up from 0 to the final
				// count.
				DiceAmount.text = Mathf.CeilToInt(points / POINTS_PER_DIE).ToString();
				yield return null;
			}

			// With a time of zero or less the loop never runs, so only these lines set the bar and
			// the label.
			Fill.fillAmount = mPoints / (float)capacity;
			DiceAmount.text = mDiceCount.ToString();
		}

		public IEnumerator HighlightGainedDice(float time)
		{
			// Grows the dice label to HIGHLIGHT_SCALE over the first half of the time, then eases
			// it back to normal size over the second half.
			DiceAmount.gameObject.ScaleTo(Vector3.one * HIGHLIGHT_SCALE, time / 2f, 0, EaseType.easeOutBack);
			yield return new WaitForSeconds(time / 2f);
			DiceAmount.gameObject.ScaleTo(Vector3.one, time / 2f, 0, EaseType.easeInBack);
			yield return new WaitForSeconds(time / 2f);
		}
	}
}
