/*
 * Drives one building lot. It holds the lot's Building, swaps the sprite as that building changes,
 * and adds a resource generator or training circus component to match the building kind. Init must
 * run before anything else because it sets the village that SetBuilding reads visual data from. A
 * tap goes through Touched, which opens the construction menu for an empty lot or punches the
 * sprite of a built one, shows the ground highlight and then raises OnTouched. When construction
 * starts or finishes, the lot shows a progress bar and particles.
 */
using UnityEngine;

public class BuildingController : MonoBehaviour
{
	public static readonly string BUILDINGS_SORTING_LAYER = "Buildings";

	public bool Interactable = true;

	/// <summary>
	/// Raised after every accepted tap. A ResourceGeneratorController on the same object listens
	/// here so that a tap on the lot collects.
	/// </summary>
	public BuildingLotTouched OnTouched;
	public Transform GroundBase;
	public GroundSelection GroundSelection;
	public SpriteRenderer BuildingSprite;

	[SerializeField]
	private Building mBuilding;
	public Building Building {
		get {
			return mBuilding;
		}		
	}

	public Rect lotRectangle;
	
	/// <summary>
	/// Tile coordinates are the floored corner of the lot rectangle, so (3.7, 2.2) gives (3, 2).
	/// </summary>
	public int2 TilePosition {	
		get {
			return new int2(Mathf.FloorToInt(lotRectangle.position.x), Mathf.FloorToInt(lotRectangle.position.y));
		}
	}

	private Village mVillage;
	public Village Village {
		get {
			return mVillage;
		}
	}

	public BuildingVisualData mBuildingVisualData; 

	private SpriteRenderer mGroundLotSprite;	

	private ResourceGeneratorController mResourceGeneratorController;	

	private TrainingCircusController mTrainingCircusController;
	public TrainingCircusController Circus {
		get { return mTrainingCircusController; }
	}

	public GameObject StartBuildingParticles;
	public GameObject FinishBuildingParticles;

	void Awake() 
	{			
		Interactable = true;
		
		mBuilding = null;
		
		var sprite = new GameObject("Sprite");
		sprite.transform.SetParent(transform);
		sprite.transform.localPosition = Vector3.zero;

		mGroundLotSprite = GetComponent<SpriteRenderer>();		

		iTweenExtensions.Init(BuildingSprite.gameObject);	

		// Prepares two pooled instances of each particle prefab for the Spawn calls made when
		// construction starts and finishes.
		StartBuildingParticles.CreatePool(2);
		FinishBuildingParticles.CreatePool(2);
	}	

	private void OnDestroy() 
	{
		Unsubscribe(mBuilding);

		Unsubscribe(mVillage);

		Singleton<SubMenuController>.Instance.OnSubmenuClosed.RemoveListener(HideGroundSelection);
	}

	public void Init(Village village, Building building)
	{
		mVillage = village;

		SetBuilding(building);

		// Higher lots get lower sorting orders, so a lot lower on screen draws over the lots
		// behind it.
		BuildingSprite.sortingOrder = Mathf.FloorToInt(-transform.position.y);
		
		Subscribe(village);
	
		Singleton<SubMenuController>.Instance.OnSubmenuClosed.AddListener(HideGroundSelection);
	}

	public void SetBuilding(Building building) 
	{		
		// Components made for the previous building are removed before new ones are added. The
		// generator's OnDestroy drops its own subscriptions.
		if (mResourceGeneratorController != null) {
			Destroy(mResourceGeneratorController);
		}

		if (mTrainingCircusController != null) {
			Destroy(mTrainingCircusController);
		}

		// Handlers move from the old building to the new one, so a replaced building no longer
		// updates this lot.
		if (mBuilding != null) {
			Unsubscribe(mBuilding);
		}			
				
		mBuilding = building;

		if (mBuilding != null) 
		{	
			Subscribe(building);
			
			mBuildingVisualData = mVillage.GetVisualData(building.Type);

			if (building.GetType() == typeof(ResourceGenerator))
			{
				mResourceGeneratorController = gameObject.AddComponent<ResourceGeneratorController>();		
				mResourceGeneratorController.Init(building as ResourceGenerator);
			}							
			if (building.Type == BuildingType.TrainCircus)
			{
				mTrainingCircusController = gameObject.AddComponent<TrainingCircusController>();
				mTrainingCircusController.Init(this);
			}
			if (building.IsBeingBuilt)
			{
				ShowConstructionBar();
			}
		}		
		UpdateBuildingSprite();
			
		// A stadium doubles the scale of both the ground base and the selection highlight. Every
		// other building, and an empty lot, keeps a scale of 1.
		float scale = 1f;

		if (building != null && building.Type == BuildingType.Stadium)
		{
			scale *= 2f;
		}

		GroundSelection.SetScale(scale);

		GroundBase.localScale = Vector3.one * scale;
	}	

	public void AssignTraining(Fighter fighter) 
	{		
		if (mTrainingCircusController != null) {			
			mTrainingCircusController.AddTraining(fighter);
		}
	}

	public void Touched()
	{
		if (Interactable)
		{
			// A null building, or one of type Unknown, counts as an empty lot and opens the
			// construction menu.
			if (mBuilding != null && mBuilding.Type != BuildingType.Unknown) {
				BuildingSelected();
			} else {
				NewConstruction();
			}

			GroundSelection.Show();

			if (OnTouched != null) {
				OnTouched(this);
			}
		}
	}

	private void NewConstruction() 
	{
		var menu = Singleton<HudController>.Instance.OpenMenu(MenuType.Construction) as ConstructionMenu;

		if (menu != null) { 
			menu.Init(this);
		}
	}

	private void BuildingSelected() 
	{
		Singleton<SoundManager>.Instance.PlaySoundByName("SelectBuilding");

		iTween.PunchScale(BuildingSprite.gameObject, 
		                  iTween.Hash(
				"amount", Vector3.one * 0.25f,
				"time", 1f
			));
	}	
	
	/// <summary>
	/// OnBuildingChange is added to all three events, so the sprite also refreshes when
	/// construction starts or finishes. Unsubscribe removes exactly the same handlers.
	/// </summary>
	private void Subscribe(Building building) {
		building.OnBuildingChange += OnBuildingChange;

		building.OnBuildingStartsConstructing += OnBuildingChange;
		building.OnBuildingStartsConstructing += OnBuildingStartsConstructing;

		building.OnBuildingFinishConstructing += OnBuildingChange;
		building.OnBuildingFinishConstructing += OnBuildingFinishConstructing;
	}

	private void Subscribe(Village village)
	{			
		village.OnBuildingLotSelected.AddListener(OnBuildingLotSelected);
	}

	private void Unsubscribe(Village village) 
	{
		if (village != null) {
			village.OnBuildingLotSelected.RemoveListener(OnBuildingLotSelected);
		}
	}

	private void Unsubscribe(Building building) {
		if (building != null) {
			building.OnBuildingChange -= OnBuildingChange;

			building.OnBuildingStartsConstructing -= OnBuildingChange;
			building.OnBuildingStartsConstructing -= OnBuildingStartsConstructing;

			building.OnBuildingFinishConstructing -= OnBuildingChange;
			building.OnBuildingFinishConstructing -= OnBuildingFinishConstructing;
		}
	}	

	private void OnBuildingLotSelected(BuildingController lot)
	{
		// Only another lot's selection hides this highlight; selecting this lot again leaves it
		// showing.
		if (lot != this && GroundSelection.gameObject.activeSelf) {
			HideGroundSelection();
		}
	}

	private void OnBuildingStartsConstructing(Building building)
	{
		ShowConstructionBar();

		var particle = StartBuildingParticles.Spawn();

		particle.transform.SetParent(transform, false);
	}

	private void OnBuildingFinishConstructing(Building building)
	{	
		var particle = FinishBuildingParticles.Spawn();

		particle.transform.SetParent(transform, false);
	}		

	private void OnBuildingChange(Building building)
	{					
		UpdateBuildingSprite();
	}		
	
	private void HideGroundSelection()
	{
		GroundSelection.Hide();
	}

	private void ShowConstructionBar()
	{
		// The bar sits at the lot centre moved back half a tile in each axis, then converted to
		// isometric space. For example, a 2x2 lot at (2, 3) has its centre at (3, 4) and uses
		// (2.5, 3.5).
		var constructionBar = mVillage.constructionBarPrefab.Spawn (mVillage.Grid.CartesianToIso (lotRectangle.center - new Vector2(0.5f, 0.5f)));
	
		mVillage.AddGUIElement(constructionBar.transform as RectTransform);

		constructionBar.Init(mBuilding);
	}			

	void UpdateBuildingSprite()
	{
		// The sprite is chosen by priority: the under-construction sprite first; then, at level
		// -1, the destroyed sprite if the data allows destruction; then the sprite for the current
		// level. There is no sprite when the level has no entry or there is no building.
		if (mBuilding != null) 
		{
			if (mBuilding.IsBeingBuilt) 
			{
				BuildingSprite.sprite = mBuildingVisualData.beingBuiltSprite;		
			} 
			else if (mBuilding.Level == -1) 
			{
				if (mBuildingVisualData.canBeDestroyed)
				{
					BuildingSprite.sprite = mBuildingVisualData.destroyedSprite;
				}
				else
				{
				}
			} 
			else if (mBuildingVisualData.sprites.Length > mBuilding.Level) 
			{
				BuildingSprite.sprite = mBuildingVisualData.sprites[mBuilding.Level];			
			} 
			else 
			{
				BuildingSprite.sprite = null;
			}
		} else 
		{
			BuildingSprite.sprite = null;
		}
	}
}
