/*
 * Runs the construction side panel for one selected building lot. Selecting a lot moves the event
 * subscriptions from the previous building to the new one, then redraws the buttons and labels.
 * The button handlers pass actions on the selected lot to the shared Cache singleton. Building
 * events come back through OnBuildingChange, which redraws the whole panel. While the selected
 * building is a resource generator, Update works out the stored amount every frame from the
 * production rate, the cap and the last collect time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConstructionPanelGUIController : MonoBehaviour {
	public Text buildingSelected;
	public Button constructionButton;
	public Button upgradeButton;
	public Button terminateButton;
	public Button collectResourceButton;
	public Text resourceAmount;
	public BuildingController mLotSelected;
	bool mIsResourceGenerator;
	/// <summary>
	/// The value -1 means nothing has been shown yet, so the next computed amount of zero or more
	/// is written to the label. After that the label only moves upward until something resets this
	/// field to -1.
	/// </summary>
	int lastAvailableResource = -1;
	float mResourcePerSecond;
	int mResourceCap;
	
	/// <summary>
	/// Every action button starts disabled until a lot is selected and UpdateInterface enables the
	/// ones that apply.
	/// </summary>
	void Start(){
		constructionButton.interactable = false;
		upgradeButton.interactable = false;
		terminateButton.interactable = false;
		collectResourceButton.interactable = false;
	}

	void Update () {
		if (mIsResourceGenerator) {
			UpdateResourceAvailable ();
		}
	}

	/// <summary>
	/// The old building is detached while mLotSelected still points at the old lot, before the new
	/// one is attached. This way only the current selection's events redraw the panel.
	/// </summary>
	public void OnBuildingLotSelected (BuildingController lot) {
		if (mLotSelected != null && mLotSelected.Building != null) {
			Unsubscribe(mLotSelected.Building);
		}
		if (lot.Building != null) {
			Subscribe(lot.Building);
		}
		mLotSelected = lot;
		UpdateInterface ();
	}
	
	public void UpgradeBuilding () {
		Singleton<Cache>.Instance.UpgradeBuilding(mLotSelected.Building, true);
	}

	public void ConstructNewBuilding () {
		Singleton<Cache>.Instance.NewBuilding(BuildingType.GoldMine, mLotSelected.TilePosition, true);
	}

	public void TerminateConstruction () {
		Singleton<Cache>.Instance.FinishBuilding(mLotSelected.Building);
	}
	
	public void CollectResources () {
		// Resetting the field lets the smaller amount left after collecting replace the higher
		// value on a later Update. Without the reset, the label would keep showing the old total.
		lastAvailableResource = -1;
		Singleton<Cache>.Instance.CollectResources(mLotSelected.Building as ResourceGenerator);
	}

	void UpdateInterface () {
		// A lot counts as empty when it has no building or a building of Unknown type, and then
		// only construction is offered.
		if (mLotSelected.Building == null || mLotSelected.Building.Type == BuildingType.Unknown) {
			 buildingSelected.text = "Empty lot";
			constructionButton.interactable = true;
			upgradeButton.interactable = false;
			terminateButton.interactable = false;
			collectResourceButton.interactable = false;
			resourceAmount.text = "0";
			lastAvailableResource = -1;
			mIsResourceGenerator = false;
		} else {
			Building building = mLotSelected.Building;
			buildingSelected.text = building.Type.ToString ();

			if (building.IsBeingBuilt) {
				terminateButton.interactable = true;
				upgradeButton.interactable = false;
			} else {
				upgradeButton.interactable = true;
				terminateButton.interactable = false;
			}
			constructionButton.interactable = false;

			// The exact type comparison means subclasses of ResourceGenerator are not treated as
			// generators here. The level check keeps the LevelProperties index from going
			// negative.
			if (building.GetType () == typeof(ResourceGenerator) && building.Level >= 0) {
				collectResourceButton.interactable = true;
				ResourceGeneratorUpgrade upgrade = Singleton<Configuration>.Instance.Buildings.GetConfiguration (building.Type).LevelProperties[building.Level] as ResourceGeneratorUpgrade;
				// The rate and the cap come only from the first resource listed for this level.
				mResourcePerSecond = upgrade.GetProduction (upgrade.GetAvailableResourcesProduction () [0]);
				mResourceCap = upgrade.GetStoreCap (upgrade.GetAvailableResourcesStorage () [0]);
				lastAvailableResource = -1;
				UpdateResourceAvailable ();
				mIsResourceGenerator = true;
			} else {
				collectResourceButton.interactable = false;
				mIsResourceGenerator = false;
			}
		}
	}

	void OnBuildingChange (Building building) {
		UpdateInterface ();
	}

	void UpdateResourceAvailable () {
		int resourceAvailable = CalculateResourceAvailable (mLotSelected.Building as ResourceGenerator);
		// Only increases are written, so with 22 shown, a computed 21 leaves the label at 22.
		if (resourceAvailable > lastAvailableResource) {
			lastAvailableResource = resourceAvailable;
			resourceAmount.text = resourceAvailable.ToString();
		}
	}

	int CalculateResourceAvailable (ResourceGenerator generator) {
		float secondsSinceLastCollect = System.Convert.ToSingle((Singleton<Cache>.Instance.BackendUtcNow - generator.LastCollectTime).TotalSeconds);
		// With 10 stored, 0.5 per second and 25 seconds elapsed, the sum is 22.5, which floors to
		// 22. A cap of 20 would clamp that to 20.
		return Mathf.Min(Mathf.FloorToInt(generator.StoredQuantity + mResourcePerSecond * secondsSinceLastCollect), mResourceCap);
	}

	/// <summary>
	/// This must stay symmetrical with Unsubscribe, or a deselected building keeps redrawing the
	/// panel.
	/// </summary>
	void Subscribe (Building building) {
		building.OnBuildingStartsConstructing += OnBuildingChange;
		building.OnBuildingFinishConstructing += OnBuildingChange;

		if (building.GetType () == typeof (ResourceGenerator)) {
			ResourceGenerator generator = building as ResourceGenerator;
			generator.OnResourceCollected += OnBuildingChange;
			generator.OnLastCollectTimeUpdated += OnBuildingChange;
		}
	}

	void Unsubscribe (Building building) {
		building.OnBuildingStartsConstructing -= OnBuildingChange;
		building.OnBuildingFinishConstructing -= OnBuildingChange;
		
		if (building.GetType () == typeof (ResourceGenerator)) {
			ResourceGenerator generator = building as ResourceGenerator;
			generator.OnResourceCollected -= OnBuildingChange;
			generator.OnLastCollectTimeUpdated -= OnBuildingChange;
		}
	}
}
