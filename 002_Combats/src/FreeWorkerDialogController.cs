/*
 * Offers, through the shared cost dialog, to finish a construction process in exchange for
 * shields. An Init overload supplies the process, or Initialize picks the cached process with the
 * least remaining time. The cost is that remaining time converted through the configuration's
 * conversion values, and each timer tick recomputes it and pushes it into the open dialog.
 * Accepting raises OnAcceptExchange with the building and the latest cost, while cancelling, or
 * the process finishing on its own, raises OnCancelExchange with no building. Accept, cancel and
 * the no-process case all end in Remove, which unsubscribes and destroys this component.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class FreeWorkerDialogController : MonoBehaviour
{
    public BuildingDialogExchangeEvent OnAcceptExchange;
    public BuildingDialogExchangeEvent OnCancelExchange;

    private ConstructionProcess mProcess;
    private int mShieldsCost;

    /// <summary>
    /// Optional dialog text overrides; when null or empty, Initialize falls back to the FREE_WORKER
    /// keys.
    /// </summary>
    private string mDialogTitle;
    private string mDialogBody;

	private static readonly string FREE_WORKER_TITLE	= "027.text.title";
	private static readonly string FREE_WORKER_BODY		= "027.text.content";

    //----------------------------------------------------------------------
    private void OnDestroy()
    {
        Unsubscribe(mProcess);
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Inits the dialog.
    /// </summary>
    /// <param name="processToFinish">Process to finish.</param>
    public void Init(ConstructionProcess processToFinish, string dialogTitle, string dialogBody)
    {
       // Title and body are stored before delegating because Initialize reads them while opening
       // the dialog.
       mDialogTitle = dialogTitle;
       mDialogBody = dialogBody;
       Init(processToFinish);
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Inits the dialog.
    /// </summary>
    /// <param name="processToFinish">Process to finish.</param>
    public void Init(ConstructionProcess processToFinish)
    {        
        mProcess = processToFinish;
        Initialize();        
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// Take default values
    /// </summary>
    public void Init()
    {
        // If mProcess is still null, Initialize picks the process closest to completion.
        Initialize();
    }

    //----------------------------------------------------------------------
    private void OnAccept()
    {
        if(OnAcceptExchange != null)
        {
            // mShieldsCost holds the value from the most recent tick, so listeners receive the
            // cost last shown rather than the one at opening.
            OnAcceptExchange.Invoke(mProcess.Building, mShieldsCost);
        }

        Remove();
    }

    //----------------------------------------------------------------------
    private void OnCancel()
    {
        if(OnCancelExchange != null)
        {
            // Cancel carries no building and a zero cost, which lets listeners tell it apart from
            // an accept.
            OnCancelExchange.Invoke(null, 0);
        }

        Remove();
    }

    //----------------------------------------------------------------------
    private void Remove()
    {
        Unsubscribe(mProcess);
        mProcess = null;
        // Destroys only this component, not its GameObject; mProcess is cleared first, so the
        // Unsubscribe in OnDestroy skips the process and only removes the cache listener again.
        Destroy(this);
    }

    //----------------------------------------------------------------------
    private void OnProcessTick(Process<Building> process, int elapsedTime)
    {
        // The cost is recomputed from the current remaining time; a negative result leaves the
        // dialog showing its previous value.
        mShieldsCost = GetCost(mProcess);
        if (mShieldsCost >= 0)
        {
            Singleton<DefaultDialogManager>.Instance.UpdateCost(mShieldsCost);
        }
    }

    //----------------------------------------------------------------------
    private void OnProcessFinished(ConstructionProcess process)
    {
        // The cache event fires for any finished building, so only the tracked process closes the
        // panel; routing through OnCancel then reports the exchange as cancelled and removes this
        // component.
        if (process == mProcess)
        {
            Singleton<DefaultDialogManager>.Instance.ClosePanel();
            OnCancel();
        }
    }
    
    //----------------------------------------------------------------------
    private ConstructionProcess FindEarlierWorkerToFinish()
    {
        // This is a linear search for the smallest remaining time. Only a strictly smaller time
        // replaces the candidate, so ties keep the earlier entry: times 300, 120, 120 pick the
        // second process. An empty list returns null.
        ConstructionProcess earlierWorker = null;
        List<ConstructionProcess> processes = Singleton<Cache>.Instance.ConstructionProcesses;
        if(processes.Count > 0)
        {
            earlierWorker = processes[0];
            int earlierTime = earlierWorker.GetRemainingTime();
            for (int count = 1; count < processes.Count; count++)
            {
                ConstructionProcess process = processes[count];
                int remainingTime = process.GetRemainingTime();
                if (remainingTime < earlierTime)
                {
                    earlierWorker = process;
                    earlierTime = remainingTime;
                }
            }
        }

        return earlierWorker;
    }

    //----------------------------------------------------------------------
    private int GetCost(ConstructionProcess process)
    {
		// Remaining time is passed to the conversion table as Resource.Time, and the result is the
		// shield cost.
		return Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Time, process.GetRemainingTime());
    }

    //----------------------------------------------------------------------
    private void Initialize()
    {
        if(mProcess == null)
        {
            mProcess = FindEarlierWorkerToFinish();
        }

        if(mProcess != null)
        {
            // Subscribing before the dialog opens lets ticks during display keep the shown cost
            // current.
            Subscribe(mProcess);
			
            mShieldsCost = GetCost(mProcess);
			string title = string.IsNullOrEmpty(mDialogTitle) ? FREE_WORKER_TITLE : mDialogTitle;
			string body = string.IsNullOrEmpty(mDialogBody) ? FREE_WORKER_BODY : mDialogBody;

			Singleton<DefaultDialogManager>.Instance.ShowCostDialog(title, body, GetCost(mProcess),
                                                                      OnAccept, OnCancel, Resource.Shields);
        }
        else
        {
            // With no process to finish, no dialog is shown and the component removes itself
            // without raising either event.
            Remove();
        }
    }

    //----------------------------------------------------------------------
    private void Subscribe(ConstructionProcess process)
    {
        process.OnTimerTick += OnProcessTick;
        Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnProcessFinished);
    }

    //----------------------------------------------------------------------
    private void Unsubscribe(ConstructionProcess process)
    {
        if(process != null)
        {
            process.OnTimerTick -= OnProcessTick;
        }

        // When the Cache instance is null, only the timer subscription is removed.
        if(Singleton<Cache>.Instance != null)
        {
            Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnProcessFinished);
        }
    }
}
