/*
 * Shows a shield-cost dialog that ends one running training early, and reports the choice through
 * OnAcceptExchange or OnCancelExchange. An Init overload picks the target process: the process
 * given, the process of a given fighter, or the cached process with the least time left.
 * Initialize then subscribes to the process timer and the cache's finish event so the shown cost
 * keeps falling, and closes the dialog if that training ends by itself. Every exit goes through
 * Remove, which unsubscribes, clears both callbacks and destroys this component, so each instance
 * handles a single dialog.
 */
using static Dialogs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FreeTrainingDialogController : MonoBehaviour
{
    private static readonly string FREE_TRAINING_SLOT_TITLE = "042.text.title";
    private static readonly string FREE_TRAINING_SLOT_BODY = "042.text.content";

    Fighter mFighterToFinishTraining;
    TrainingProcess mProcess;
    int mShieldsCost;
    string mDialogTitle;
    string mDialogBody;

    public FighterDialogExchangeEvent OnAcceptExchange;
    public FighterDialogExchangeEvent OnCancelExchange;

	#region Inherited methods

	private void OnDestroy()
    {
        Unsubscribe(mProcess);
    }

	#endregion

	#region Public methods

    public void Init(TrainingProcess processToFinish, string dialogTitle, string dialogBody)
    {
        mDialogTitle = dialogTitle;
        mDialogBody = dialogBody;
        Init(processToFinish);
    }

    public void Init(TrainingProcess processToFinish)
    {
        mProcess = processToFinish;
        Initialize();
    }

    public void Init()
    {
        Initialize();
    }

    public void Init(Fighter fighter)
    {
        mFighterToFinishTraining = fighter;
        Initialize();
    }

    public void Init(Fighter fighter, string dialogTitle, string dialogBody)
    {
        mDialogTitle = dialogTitle;
        mDialogBody = dialogBody;
        Init(fighter);
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Each timer tick recomputes the cost from the remaining time; negative results leave the
    /// shown cost unchanged.
    /// </summary>
    private void OnProcessTick(Process<Fighter> process, int elapsedTime)
    {
        mShieldsCost = GetCost(mProcess);
        if (mShieldsCost >= 0)
        {
            Singleton<DefaultDialogManager>.Instance.UpdateCost(mShieldsCost);
        }
    }

    private void OnProcessFinished(TrainingProcess process)
    {
        // The cache reports every finished training, so only the one behind this dialog closes it.
        if (process == mProcess)
        {
            Singleton<DefaultDialogManager>.Instance.ClosePanel();
            OnCancel();
        }
    }

    private void OnAccept()
    {
        if (OnAcceptExchange != null)
        {
            OnAcceptExchange(mProcess.Fighter, mShieldsCost);
        }
        Remove();
    }

    private void OnCancel()
    {
        if(OnCancelExchange != null)
        {
            // A cancel sends a null fighter and zero cost.
            OnCancelExchange(null, 0);
        }
        Remove();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Callbacks are cleared before Destroy so no listener keeps this instance alive or gets a
    /// second call.
    /// </summary>
    private void Remove()
    {
        Unsubscribe(mProcess);
        mProcess = null;

        OnAcceptExchange = null;
        OnCancelExchange = null;
        Destroy(this);
    }

    /// <summary>
    /// Linear scan for the smallest remaining time; ties keep the earlier entry. With remaining
    /// times 30, 10, 10 it returns the second process. Returns null on an empty list.
    /// </summary>
    private TrainingProcess FindEarlierFighterToFinish()
    {
        TrainingProcess process = null;
        List<TrainingProcess> processes = Singleton<Cache>.Instance.TrainingProcesses;
        if (processes.Count > 0)
        {
            process = processes[0];
            int remainingTime = process.GetRemainingTime();
            for (int i = 0; i < processes.Count; ++i)
            {
                TrainingProcess it = processes[i];
                int time = it.GetRemainingTime();
                if (time < remainingTime)
                {
                    process = it;
                    remainingTime = time;
                }
            }
        }

        return process;
    }

    private int GetCost(TrainingProcess process)
    {
        return Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Time, process.GetRemainingTime());
    }

	private void Initialize()
	{
		// A fighter given to Init takes priority over any process already set.
		if (mFighterToFinishTraining != null)
		{
			mProcess = Singleton<Cache>.Instance.FindTrainingProcess(mFighterToFinishTraining);
		}
		else if (mProcess == null)
		{
			mProcess = FindEarlierFighterToFinish();
		}

		if (mProcess != null)
		{
			Subscribe(mProcess);
			mShieldsCost = GetCost(mProcess);

			string title = String.IsNullOrEmpty(mDialogTitle) ? FREE_TRAINING_SLOT_TITLE : mDialogTitle;
			string body = String.IsNullOrEmpty(mDialogBody) ? FREE_TRAINING_SLOT_BODY : mDialogBody;

			Singleton<DefaultDialogManager>.Instance.ShowCostDialog(title, body , GetCost(mProcess), OnAccept, OnCancel, Resource.Shields);
		}
		else
		{
			// With no process to finish no dialog opens and the component removes itself at once.
			Remove();
		}
	}

	#endregion

	#region Events

	private void Subscribe(TrainingProcess process)
    {
        process.OnTimerTick += OnProcessTick;
        Singleton<Cache>.Instance.OnTrainingFinished.AddListener(OnProcessFinished);
    }

    private void Unsubscribe(TrainingProcess process)
    {
        if (process != null)
        {
            process.OnTimerTick -= OnProcessTick;
        }
        // The null check lets this run from OnDestroy even when the cache singleton is no longer
        // there.
        if (Singleton<Cache>.Instance != null)
        {
            Singleton<Cache>.Instance.OnTrainingFinished.RemoveListener(OnProcessFinished);
        }
    }

    #endregion
}
