/*
 * Shows the remaining time of a fighter's training, and that time converted into a cost, in two
 * labels passed in by the caller. Init finds the cache's process for the fighter, works out the
 * total duration and paints both labels from the elapsed time. After that it follows the process
 * ticks and the fighter's training updates. When training finishes, Remove unsubscribes, clears
 * the state and recycles the component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TrainingProcessBarController : MonoBehaviour
{
    private Fighter mFighter;

    private Text mTimeText;
    private Text mCostText;

    private int mLastCost = -1;
    private TrainingProcess mProcess;

    private int mTotalTime;

    void OnDestroy()
    {
        Unsubscribe(mFighter, mProcess);
    }

    public void Init(Fighter fighter, Text timeLabel, Text costLabel)
    {
        mFighter = fighter;

        mTimeText = timeLabel;
        mCostText = costLabel;

        mProcess = Cache.Instance.FindTrainingProcess(mFighter);

        // Must run before UpdateBar and UpdateCost, because both subtract the elapsed time from
        // mTotalTime.
        OnFighterUpdateTrainingInfo(mFighter);

        UpdateBar(mProcess.elapsedTime);
        UpdateCost(mProcess.elapsedTime);

        Subscribe(mFighter, mProcess);
    }
    
    public void Remove()
    {
        Unsubscribe(mFighter, mProcess);

        mFighter = null;
        mProcess = null;
        mTotalTime = 0;

        this.Recycle();
    }

    private void OnFighterUpdateTrainingInfo(Fighter fighter)
    {
        // Total duration in whole seconds: a start of 10:00:00 and a finish of 10:05:30 give 330,
        // and an elapsed 100 then leaves 230.
        mTotalTime = Mathf.FloorToInt(Convert.ToSingle((fighter.FinishTime - fighter.StartTime).TotalSeconds));
    }

    private void OnFighterFinishesTraining(Fighter fighter)
    {
        Remove();
    }

    private void OnProcessTick(Process<Fighter> process, int elapsedTime)
    {
        UpdateBar(elapsedTime);
        UpdateCost(elapsedTime);
    }

    private void UpdateBar(int elapsedTime)
    {
        int timeLeft = mTotalTime - elapsedTime;

        // Once the elapsed time passes the total, the labels keep their last values instead of
        // showing negative time.
        if (timeLeft >= 0)
        {
            mTimeText.text = TimeUtils.GetVerboseTime(timeLeft);
        }
    }

    private void UpdateCost(int elapsedTime)
    {
        int timeLeft = mTotalTime - elapsedTime;

        if (timeLeft >= 0)
        {
            int cost = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Time, timeLeft);

            // The text is rewritten only when the converted cost differs from the last value
            // written.
            if (cost != mLastCost)
            {
                mCostText.text = cost.ToString();
                mLastCost = cost;
            }
        }
    }

    private void Subscribe(Fighter fighter, TrainingProcess process)
    {
        fighter.OnFighterUpdateTrainingInfo += OnFighterUpdateTrainingInfo;
        fighter.OnFighterFinishTraining += OnFighterFinishesTraining;
        process.OnTimerTick += OnProcessTick;
    }

    private void Unsubscribe(Fighter fighter, TrainingProcess process)
    {
        // The null checks let OnDestroy run safely after Remove has already cleared both
        // references.
        if (fighter != null)
        {
            fighter.OnFighterUpdateTrainingInfo -= OnFighterUpdateTrainingInfo;
            fighter.OnFighterFinishTraining -= OnFighterFinishesTraining;
        }
        if (process != null)
        {
            process.OnTimerTick -= OnProcessTick;
        }
    }
}
