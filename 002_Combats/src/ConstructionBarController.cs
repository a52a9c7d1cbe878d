/*
 * Shows construction progress for a building on a bar. Init finds the building's construction
 * process in the Cache, sets the bar maximum to the construction span in whole seconds, shows the
 * current elapsed time and then subscribes to the building and process events. Each timer tick
 * refreshes the value and the remaining-time text, and finishing construction calls Remove, which
 * unsubscribes, clears state and recycles the object.
 */
using System;
using UnityEngine;

public class ConstructionBarController : MonoBehaviour 
{
    public BarController  mBar;

    private Building mBuilding;

    private ConstructionProcess mProcess;

    private int mTotalTime;

    void OnDestroy()
    {
        // Covers destruction without Remove, so the building and process stop calling into a
        // destroyed component.
        Unsubscribe();
    }

    public void Init(Building building)
    {
        mBuilding = building;
        mProcess = Singleton<Cache>.Instance.FindConstructionProcess(building);
        OnBuildingUpdateConstructionInfo(building);
        UpdateBar(mProcess.elapsedTime);

        Subscribe();
    }

    public void Remove()
    {
        Unsubscribe();

        mBuilding = null;
        mProcess = null;
        mTotalTime = 0;

        this.Recycle<ConstructionBarController>();
    }

    private void OnBuildingUpdateConstructionInfo(Building building)
    {
        // Truncates to whole seconds, e.g. a span of 90.7 s gives a bar maximum of 90.
        mTotalTime = Mathf.FloorToInt(Convert.ToSingle((building.FinalConstructionTime - building.InitialConstructionTime).TotalSeconds));
		mBar.MaximumValue = mTotalTime;
    }

    private void OnProcessTick(Process<Building> process, int elapsedTime)
    {
        UpdateBar(elapsedTime);
    }

    private void UpdateBar(int elapsedTime)
    {
		mBar.BarValue = elapsedTime;
		// Remaining time is total minus elapsed, e.g. 90 − 30 gives 60 seconds for GetVerboseTime.
		mBar.innerText.text = TimeUtils.GetVerboseTime (mTotalTime - elapsedTime);
    }

    private void OnBuildingFinishesConstruction(Building building)
    {
        Remove();
    }

    private void Subscribe()
    {
        mBuilding.OnBuildingUpdateConstructionInfo += OnBuildingUpdateConstructionInfo;
        mBuilding.OnBuildingFinishConstructing += OnBuildingFinishesConstruction;
        mProcess.OnTimerTick += OnProcessTick;
    }

    private void Unsubscribe()
    {
        // The null checks let OnDestroy call this again after Remove has cleared the fields.
        if (mBuilding != null)
        {
            mBuilding.OnBuildingUpdateConstructionInfo -= OnBuildingUpdateConstructionInfo;
            mBuilding.OnBuildingFinishConstructing -= OnBuildingFinishesConstruction;
        }

        if (mProcess != null)
        {
            mProcess.OnTimerTick -= OnProcessTick;
        }
    }


}
