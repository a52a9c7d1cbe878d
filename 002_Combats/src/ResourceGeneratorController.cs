/*
 * Tracks how much resource a generator building has produced since its last collection, and shows
 * a collect balloon and full-storage particles over the lot. Each frame while collecting, the
 * stored amount is recomputed from the backend clock and the level's production rate and cap.
 * Reaching the cap stops these updates until a collection, or a new collection time, resets them.
 * A tap on the lot or on the balloon calls Collect, which first checks the stadium's storage limit.
 * Init must be called after the component is added, because it subscribes to the generator and the
 * lot.
 */
using UnityEngine;

public class ResourceGeneratorController : MonoBehaviour 
{		
	public static readonly float MIN_PERCENTAGE_TO_SHOW_COLLECTION_BALLOON = 0.001f;
	public static readonly float BALLOON_POSITION_RELATIVE_TO_RECTANGLE = 0.8f;

	public ResourceCollectionEvent OnReadyToCollect;
	public ResourceCollectionEvent OnResourceAvailableUpdated;

	private ResourceGenerator mGenerator;

	public ResourceGenerator Generator {
		get {
			return mGenerator;
		}
	}

	/// <summary>
	/// Gates Update. It is cleared when storage is full or the building is under construction, and
	/// set again after a collection or a new collection time.
	/// </summary>
	private bool mIsCollecting = true;

	[SerializeField]
	private int mResourceStored;

	public int ResourceCap 
	{
		get {
			return mResourceCap;
		}
	}

	public int ResourceStored 
	{
		get {
			return mResourceStored;
		}
	}

	private float mResourcePerSecond;

	private int mResourceCap;

	private Village mVillage;

	private ResourceBalloonController mBalloon;
	/// <summary>
	/// The balloon exists only while there is something worth collecting, so its presence serves as
	/// the ready flag.
	/// </summary>
	public bool IsReadyToCollect {
		get {
			return mBalloon != null;
		}
	}

	private Vector2 mBalloonPosition;

	private GameObject mFullParticles;

	private void Update()
	{
		if (mIsCollecting) {
			UpdateResourceAvailable();

			TryToTriggerBalloon();
			TryToShowFullParticles();
		}
	}

	private void OnDestroy()
	{
		if (mGenerator != null) {
			var buildingLot = GetComponent<BuildingController>();

			Unsubscribe(mGenerator, buildingLot);
		}

		RemoveBalloon();

		RemoveFullParticlesBalloon();
	}

	public void Init(ResourceGenerator generator)
	{
		var buildingLot = GetComponent<BuildingController>();
		// The lot must already have its village set, because the balloon position and the prefabs
		// come from it.
		mVillage = buildingLot.Village;

		mBalloonPosition = CalculateBalloonPosition(buildingLot, mVillage);

		if (mGenerator != null) {
			Unsubscribe(mGenerator, buildingLot);
		}

		mGenerator = generator;

		Subscribe(generator, buildingLot);

		Setup(generator);
	}

	public void Collect() 
	{		
		Building stadium = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium);

		// A stadium at level -1 uses the level 0 configuration for its storage cap.
		int stadiumLevel = (stadium.Level < 0) ? 0 : stadium.Level;

		int storageCap = Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium).LevelProperties[stadiumLevel].GetStoreCap(mGenerator.Resource);		
		int amountStored = (mGenerator.Resource == Resource.Gold) ? Singleton<Cache>.Instance.User.GoldStored : Singleton<Cache>.Instance.User.ManaStored;

		// Nothing is collected while the stadium is under construction, or once the user's stored
		// amount of this resource has reached the stadium cap; a dialog is shown instead.
		if (stadium.IsBeingBuilt == true)
		{
			Singleton<DefaultDialogManager>.Instance.ShowDialogId(Dialogs.DialogId.Dialog_052);
		}
		else if (amountStored >= storageCap)
		{
			Singleton<DefaultDialogManager>.Instance.ShowDialogId(Dialogs.DialogId.Dialog_051);
		}
		else
		{
			// Effect size grows with how full the generator is. At 36% full, sqrt gives 0.6, so
			// Lerp(3, 10, 0.6) = 7.2, which rounds to 7 particles. Empty gives 3 and full gives
			// 10.
			float percentageStored = mResourceCap == 0 ? 0f : (float)mResourceStored / (float)mResourceCap;

			DisplayResourceEffect(Mathf.RoundToInt(Mathf.Lerp(3f, 10f, Mathf.Sqrt(percentageStored))));
			DisplayBonusValue(mResourceStored);

			Singleton<Cache>.Instance.CollectResources(mGenerator);
		}
	}

	private void DisplayResourceEffect(int amount = 10)
	{
		if (mGenerator.Resource == Resource.Gold) {
			Singleton<Effects>.Instance.SpawnGoldEffect(transform.position, amount);
		}

		if (mGenerator.Resource == Resource.Mana) {
			Singleton<Effects>.Instance.SpawnManaEffect(transform.position, amount);
		}
	}	

	private void DisplayBonusValue(int amount)
	{		
		float percentageStored = mResourceCap == 0 ? 0f : (float)mResourceStored / (float)mResourceCap;
		
		GameObject textObject = Instantiate(mVillage.ResourceBonusTextPrefab, mBalloonPosition, Quaternion.identity) as GameObject;

		textObject.transform.SetParent(Singleton<HudController>.Instance.transform.parent);
		// Text scale runs from 0.75 when empty to 1.25 when full.
		textObject.transform.localScale = Vector3.one * (1 + 0.5f * (percentageStored - 0.5f));
		textObject.GetComponent<ResourceBonusText>().SetBonusValue(amount, percentageStored);
	}

	

	private void OnLastCollectionTimeUpdated(ResourceGenerator generator)
	{		
		mIsCollecting = generator.IsBeingBuilt ? false : true;

		mResourceStored = -1;

		UpdateResourceAvailable();

		TryToTriggerBalloon();
	}	

	private void OnBuildingLotTouched(BuildingController buildingLot)
	{
		if (IsReadyToCollect) {
			Collect();
		}
	}

	private void OnBalloonTouched(ResourceBalloonController balloon)
	{		
		if (IsReadyToCollect) {
			Collect();
		}
	}	

	private void OnBuildingUpgraded(Building building)
	{		
		Setup(building as ResourceGenerator);
	}

	private void OnBuildingStartsConstructing(Building building)
	{
		// Whatever has built up is collected before the upgrade begins (a generator not built yet
		// holds nothing). Then the balloon and particles are cleared, and the rate and cap are
		// reloaded for the building's new state.
		if (building.Level >= 0)
		{
			Collect();
		}

		RemoveBalloon();

		RemoveFullParticlesBalloon();

		Setup(building as ResourceGenerator);		
	}

	private void OnResourceCollected(ResourceGenerator generator)
	{				
		mIsCollecting = true;

		RemoveBalloon();

		RemoveFullParticlesBalloon();

		// Setting -1 lets the next update accept any amount, including 0, so listeners receive a
		// fresh value.
		mResourceStored = -1;

		UpdateResourceAvailable();
	}		

	private void Setup(ResourceGenerator generator)
	{
		mResourceCap = GetStoreCap(generator);

		mResourcePerSecond = GetResourcePerSecond(generator);

		mResourceStored = -1;		

		// While under construction nothing accumulates, and no balloon or particles appear.
		mIsCollecting = generator.IsBeingBuilt ? false : true;

		UpdateResourceAvailable();
		
		if (!mGenerator.IsBeingBuilt) 
		{
			TryToTriggerBalloon();
			TryToShowFullParticles();
		}	
	}
	
	private int GetStoreCap(ResourceGenerator generator)
	{
		int capacity = 0;

		// A negative level reads no configuration, so the cap stays 0. GetResourcePerSecond does
		// the same for production.
		if (generator.Level >= 0)
		{
			ResourceGeneratorUpgrade upgrade = Singleton<Configuration>.Instance.Buildings.GetConfiguration(generator.Type).LevelProperties[generator.Level] as ResourceGeneratorUpgrade;

			capacity = upgrade.GetStoreCap(generator.Resource);
		}

		return capacity;
	}

	private float GetResourcePerSecond(ResourceGenerator generator)
	{
		float production = 0f;

		if (generator.Level >= 0)
		{
			ResourceGeneratorUpgrade upgrade = Singleton<Configuration>.Instance.Buildings.GetConfiguration(generator.Type).LevelProperties[generator.Level] as ResourceGeneratorUpgrade;

			production = upgrade.GetProduction(generator.Resource);
		}

		return production;
	}

	private void TryToTriggerBalloon()
	{
		if (mBalloon == null) 
		{
			// The balloon appears once the stored amount is at least 0.1% of the cap.
			if ((float)mResourceStored / (float)mResourceCap >= MIN_PERCENTAGE_TO_SHOW_COLLECTION_BALLOON) 
			{
				ShowResourceBalloon();
			} 
		}
	}

	private void TryToShowFullParticles()
	{
		if (mFullParticles == null) 
		{
			if (mResourceStored >= mResourceCap) 
			{
				ShowFullParticles();
			} 
		}
	}



	private void ShowResourceBalloon()
	{
		mBalloon = mVillage.ResourceBalloonPrefab.Spawn(mBalloonPosition);

		mVillage.AddGUIElement(mBalloon.transform as RectTransform);

		mBalloon.SetIcon(mGenerator.Resource);

		SubscribeToBalloon(mBalloon);

		if (OnReadyToCollect != null) {			
			OnReadyToCollect(this, mResourceStored);
		}
	}

	private void RemoveBalloon()
	{
		if (mBalloon != null) {
			UnsubscribeToBalloon(mBalloon);
		
			mBalloon.Remove();
			mBalloon = null;
		}
	}

	private void ShowFullParticles()
	{
		
		if (mGenerator.Resource == Resource.Gold) {
			// Full particles sit 0.6 units below the balloon and are parented to the buildings
			// canvas.
			mFullParticles = mVillage.GoldFullParticlesPrefab.Spawn(mBalloonPosition + new Vector2(0f, -0.6f));
		} else {
			mFullParticles = mVillage.ManaFullParticlesPrefab.Spawn(mBalloonPosition + new Vector2(0f, -0.6f));
		}

		mFullParticles.transform.SetParent(mVillage.BuildingsCanvas.transform);
	}

	private void RemoveFullParticlesBalloon()
	{
		if (mFullParticles != null) 
		{
			mFullParticles.Recycle();
			mFullParticles = null;
		}
	}

	private void UpdateResourceAvailable()
	{
		int resourceAvailable = CalculateResourceAvailable(mGenerator);
													
		// The stored amount only grows between resets, and the event fires only when it does.
		// Reaching the cap stops further polling.
		if (resourceAvailable > mResourceStored) 
		{
			mResourceStored = resourceAvailable;

			if (mResourceStored >= mResourceCap) {
				mIsCollecting = false;
			}

			if (OnResourceAvailableUpdated != null) 
			{
				OnResourceAvailableUpdated(this, mResourceStored);						
			}
		}
	}
	
	private int CalculateResourceAvailable(ResourceGenerator generator) 
	{						
		// The amount is the quantity stored at the last collection plus rate times elapsed
		// seconds, floored and capped. For example, 10 stored at 0.5 per second over 100 seconds
		// gives 60, or the cap if that is lower.
		float secondsSinceLastCollection = System.Convert.ToSingle((Singleton<Cache>.Instance.BackendUtcNow - generator.LastCollectTime).TotalSeconds);
		
		int resource = Mathf.Min(Mathf.FloorToInt(generator.StoredQuantity + mResourcePerSecond * secondsSinceLastCollection), mResourceCap);

		return resource;
	}
	
	// Actions Helpers	
	private Vector2 CalculateBalloonPosition(BuildingController buildingLot, Village village)
	{
		Vector2 position;

		var lotRect = buildingLot.lotRectangle;

		// The balloon goes 80% of the way from the isometric position of the lot's min corner to
		// that of its max corner, with both corners moved back half a tile.
		Vector3 min = village.Grid.CartesianToIso(new Vector2(lotRect.min.x - 0.5f, lotRect.min.y - 0.5f));
		Vector3 max = village.Grid.CartesianToIso(new Vector2(lotRect.max.x - 0.5f, lotRect.max.y - 0.5f));
		
		Vector3 diff = max - min;
		
		position = min + diff * BALLOON_POSITION_RELATIVE_TO_RECTANGLE;

		return position;
	}	

	private void Subscribe(ResourceGenerator generator, BuildingController buildingLot)
	{
		generator.OnBuildingFinishConstructing += OnBuildingUpgraded;
		generator.OnBuildingStartsConstructing += OnBuildingStartsConstructing;
		generator.OnResourceCollected += OnResourceCollected;
		generator.OnLastCollectTimeUpdated += OnLastCollectionTimeUpdated;

		// Taps on the lot also collect, but only while a balloon is showing.
		buildingLot.OnTouched += OnBuildingLotTouched;
	}

	private void Unsubscribe(ResourceGenerator generator, BuildingController buildingLot)
	{
		generator.OnBuildingFinishConstructing -= OnBuildingUpgraded;
		generator.OnBuildingStartsConstructing -= OnBuildingStartsConstructing;
		generator.OnResourceCollected -= OnResourceCollected;
		generator.OnLastCollectTimeUpdated -= OnLastCollectionTimeUpdated;

		buildingLot.OnTouched -= OnBuildingLotTouched;
	}

	private void SubscribeToBalloon(ResourceBalloonController balloon)
	{
		balloon.OnBalloonTouch += OnBalloonTouched;
	}

	private void UnsubscribeToBalloon(ResourceBalloonController balloon)
	{
		balloon.OnBalloonTouch -= OnBalloonTouched;
	}

	
}
