/*
 * The training of one of a fighter's attributes. When it ends on time the fighter stops training,
 * gains a point in the attribute and takes the rank it reaches, as a speed-up does.
 */
using UnityEngine;

public class TrainingProcess : Process<Fighter>
{
	public Fighter Fighter { get { return mObj; } }

	protected override void Finish()
	{
		Attribute attribute = mObj.AttributeTraining;

		mObj.SetTraining(false, attribute, mObj.StartTime, mObj.FinishTime);
		mObj.SetAttribute(attribute, mObj.GetAttribute(attribute) + 1);

		int max = Mathf.Max(mObj.Speed, mObj.Attack, mObj.Defense);
		Rank rank = Singleton<Configuration>.Instance.FightersTrainingCost.GetRank(max);
		if (rank != mObj.Rank)
		{
			mObj.Rank = rank;
		}
	}
}
