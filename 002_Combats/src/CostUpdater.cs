/*
 * Shows in costField the cost of finishing the building selected in the sub menu, converting its
 * remaining construction seconds through the configured Time conversion. When the sub menu opens
 * on a building under construction that has a cached process, it stores the process and the
 * building and computes the total build time. It then shows the cost at once and subscribes to the
 * process timer and to the building's construction-info updates. Closing or destroying drops those
 * subscriptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CostUpdater : MonoBehaviour 
{
	public Text costField;

	private ConstructionProcess mProcess;
	private Building mBuilding;

	private int mTotalTime;
	/// <summary>
	/// The value -1, reset on each open, makes the next computed cost get written to the field.
	/// </summary>
	private int mLastCost = -1;

	void Start () 
	{
		Subscribe(Singleton<SubMenuController>.Instance);
		// The opened event may have fired before this component subscribed, so it is replayed for
		// a menu that is already open.
		if (Singleton<SubMenuController>.Instance.subMenuObject.activeSelf) {
			OnSubMenuOpened ();
		}
	}

	void OnDestroy () 
	{
		// The singleton may already be gone during teardown, so it is checked before
		// unsubscribing.
		if(Singleton<SubMenuController>.Instance != null)
		{
			Unsubscribe(Singleton<SubMenuController>.Instance);
		}
		Unsubscribe(mProcess, mBuilding);
	}

	void OnSubMenuOpened ()
	{
		Building building = Singleton<SubMenuController>.Instance.selectedBuildingController.Building;
		if (building != null && building.Type != BuildingType.Unknown && building.IsBeingBuilt) 
		{
			mProcess = Singleton<Cache> .Instance.FindConstructionProcess (building);
			if (mProcess != null) {
				mBuilding = mProcess.Building;
				mLastCost = -1;
				// Total time must be set before UpdateCost, which subtracts the elapsed time from
				// it.
				OnBuildingUpdateConstructionInfo (mBuilding);
				UpdateCost (mProcess.elapsedTime);
				Subscribe (mProcess, mBuilding);
			}
		}
	}

	void OnSubMenuClosed ()
	{
		Unsubscribe(mProcess, mBuilding);
	}

	private void OnProcessTick(Process<Building> process, int elapsedTime)
	{
		UpdateCost (elapsedTime);
	}

	void OnBuildingUpdateConstructionInfo(Building building)
	{
		// Takes the seconds between the two times and rounds them down, so 150.7 s becomes 150.
		mTotalTime = Mathf.FloorToInt (Convert.ToSingle ((building.FinalConstructionTime - building.InitialConstructionTime).TotalSeconds));
	}

	private void UpdateCost(int elapsedTime)
	{
		int remainingTime = mTotalTime - elapsedTime;
		// Once elapsed time passes the total, the field keeps its last value.
		if( remainingTime >= 0)
		{
			int cost = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Time, remainingTime);
			if (cost != mLastCost)
			{
				costField.text = cost.ToString();
				mLastCost = cost;
			}
		}
	}

	private void Subscribe (SubMenuController subMenu)
	{
		subMenu.OnSubmenuOpened.AddListener (OnSubMenuOpened);
		subMenu.OnSubmenuClosed.AddListener (OnSubMenuClosed);
	}

	private void Unsubscribe (SubMenuController subMenu)
	{
		subMenu.OnSubmenuOpened.RemoveListener (OnSubMenuOpened);
		subMenu.OnSubmenuClosed.RemoveListener (OnSubMenuClosed);
	}

	private void Subscribe(ConstructionProcess process, Building building)
	{
		process.OnTimerTick += OnProcessTick;
		building.OnBuildingUpdateConstructionInfo += OnBuildingUpdateConstructionInfo;
	}

	private void Unsubscribe(ConstructionProcess process, Building building)
	{
		if (process != null) {
			process.OnTimerTick -= OnProcessTick;
		}
		if (building != null) {
			building.OnBuildingUpdateConstructionInfo -= OnBuildingUpdateConstructionInfo;
		}
	}
}
