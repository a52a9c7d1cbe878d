/*
 * Lays out the isometric village. It builds a grid of building lots around a central stadium lot,
 * surrounds the village with bound blocks, and routes touches and cache events to the matching
 * lot. Awake indexes the visual data by building type, subscribes to cache, configuration and grid
 * events, and creates the parent transforms. Initialize runs only once both the cache and the
 * configuration report ready, either at Start or later through their OnInitialized events. Lots
 * are always looked up by testing whether their cartesian rectangle contains a tile position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete non-generic subclass lets Unity serialize the event and show it in the Inspector,
/// which it cannot do for UnityEvent&lt;T&gt; directly.
/// </summary>
[System.Serializable]
public class BuildingLotEvent : UnityEvent<BuildingController>
{
}

/// <summary>
/// Awake fetches the IsoGrid, and every cartesian-to-iso placement and tile touch goes through it.
/// </summary>
[RequireComponent(typeof (IsoGrid))]
public class Village : MonoBehaviour
{
    [Header("Prefabs")] public BuildingController lotPrefab;
    public ResourceBalloonController ResourceBalloonPrefab;
    public ConstructionBarController constructionBarPrefab;
    public BalloonController TrainingBalloonPrefab;
    public GameObject GoldFullParticlesPrefab;
    public GameObject ManaFullParticlesPrefab;
    public BoundsBlock boundsBlockPrefab;
    public GameObject ResourceBonusTextPrefab;

    /// <summary>
    /// Inspector list that Awake copies into a dictionary keyed by building type.
    /// </summary>
    [Header("References")] public List<BuildingVisualData> buildingVisuals;
    public Canvas BuildingsCanvas;

    /// <summary>
    /// Sizes are in grid tiles; lot and bound generation step across the village in lotDimensions
    /// and boundDimensions increments.
    /// </summary>
    [Header("Parameters")] public int2 VillageDimensions;
    public int2 lotDimensions;
    public int2 boundDimensions;

    /// <summary>
    /// Raised with the chosen lot, whether it was picked by touching a tile or through
    /// SelectBuildingLot.
    /// </summary>
    public BuildingLotEvent OnBuildingLotSelected = new BuildingLotEvent();
    public UnityEvent OnInitialized;
    public UnityEvent OnErrorDuringInitialization;

    private IsoGrid mGrid;
    /// <summary>
    /// Empty until Initialize replaces it with the generated lots, so every lookup before then
    /// finds nothing.
    /// </summary>
    private List<BuildingController> mBuildingLots;
    private Dictionary<BuildingType, BuildingVisualData> mBuildingVisuals;
    private Transform mLotsParent;
    private Transform mBoundsParent;
    private bool mInitialized;

    public IsoGrid Grid
    {
        get { return mGrid; }
    }

    public bool IsInitialized
    {
        get { return mInitialized; }
    }

    public List<BuildingController> BuildingLots
    {
        // Returns a copy so callers cannot change which lots the village knows about.
        get { return new List<BuildingController>(mBuildingLots); }
    }

    private void Awake()
    {
        // Getting references.
        mGrid = GetComponent<IsoGrid>();

        // Structure initiation.
        mBuildingLots = new List<BuildingController>();
        mBuildingVisuals = new Dictionary<BuildingType, BuildingVisualData>();

        //Hash table containing each building type and its visual data.
        for (int i = 0; i < buildingVisuals.Count; i++)
        {
            BuildingVisualData data = buildingVisuals[i];

            // When two entries share a building type, the first one is kept and later ones are
            // ignored.
            if (!mBuildingVisuals.ContainsKey(data.buildingType))
            {
                mBuildingVisuals.Add(data.buildingType, data);
            }
        }

        // Subscribe to events inside this class and outside it that call methods here.
        Subscribe();

        // Creation of the parent that holds the building lots.
        GameObject buildingLotParent = new GameObject("Building Lots");
        mLotsParent = buildingLotParent.transform;
        // Lots and bound blocks are grouped under their own children of the village in the
        // hierarchy.
        mLotsParent.SetParent(transform);

        // Creation of the parent that holds the bound blocks.
        GameObject boundsBlockParent = new GameObject("Bound Blocks");
        mBoundsParent = boundsBlockParent.transform;
        mBoundsParent.SetParent(transform);
    }

    private void Start()
    {
        // Does nothing if the singletons are not ready yet; their OnInitialized events retry
        // later.
        TryInitialization();
    }

    private void OnDestroy()
    {
        UnSubscribe();
    }

    public BuildingVisualData GetVisualData(BuildingType buildingType)
    {
        // Returns null for a type with no visual data.
        BuildingVisualData visualData = null;

        if (mBuildingVisuals.ContainsKey(buildingType))
        {
            visualData = mBuildingVisuals[buildingType];
        }

        return visualData;
    }

    public void CenterCameraOnVillage()
    {
        // Only the grid width is used for zoom; the height is not considered.
        float villageLargestDimension = mGrid.width;

        Rect villageRectangle = new Rect(mGrid.offset.x, mGrid.offset.y, mGrid.width, mGrid.height);
        Vector2 villageIsoCenter = mGrid.CartesianToIso(villageRectangle.center);
        Camera.main.transform.position = new Vector3(villageIsoCenter.x, villageIsoCenter.y - 0.5f,
            Camera.main.transform.position.z);
        // Orthographic size is half the visible height, so a 20-tile-wide grid gives 20 / 2 + 0.5
        // = 10.5.
        Camera.main.orthographicSize = villageLargestDimension * 1f/2f + .5f;
    }

    public void AddGUIElement(RectTransform guiTransform)
    {
        guiTransform.SetParent(BuildingsCanvas.transform);
    }

    public void SelectBuildingLot(Building building)
    {
        // Matches the lot by building reference; a building with no lot, or a lot that is not
        // interactable, is ignored silently.
        var lot = mBuildingLots.Find(x => x.Building == building);
        if (lot != null && lot.Interactable)
        {
            lot.Touched();
            if (OnBuildingLotSelected != null)
            {
                OnBuildingLotSelected.Invoke(lot);
            }
        }
    }

    // It activates when we tell the program to build something. It just checks that we can build on that piece of land.
    public void NewBuilding(BuildingType type, int2 position)
    {
        // Rect.Contains includes the min edge and excludes the max edge, so a tile on a shared
        // boundary belongs to the lot that starts there.
        var lot = mBuildingLots.Find(x => x.lotRectangle.Contains(position));

        // A lot whose building has type Unknown counts as empty.
        if (lot.Building != null && lot.Building.Type != BuildingType.Unknown)
        {
            Debug.LogError("You are trying to construct over an existing building.", lot);
        }
        else
        {
            // We cannot place building on certain positions (they may be reserved for other buildings positions for example),
            // within the Cache.
            Singleton<Cache>.Instance.NewBuilding(type, position, true);
        }
    }

    // We try to initialize the village by making sure both instances are initialized.
    private void TryInitialization()
    {
        // Both this method's callers, Start and the two OnInitialized events, end up here, so
        // whichever singleton becomes ready last triggers Initialize, once.
        if (!mInitialized && Singleton<Cache>.Instance.IsInitialized && Singleton<Configuration>.Instance.IsInitialized)
        {
            Initialize();
        }
    }

    private void OnTileTouched(int2 tile)
    {
        // Same selection path as SelectBuildingLot, but the lot is found by the touched tile
        // instead of by building.
        var lot = mBuildingLots.Find(x => x.lotRectangle.Contains(tile));
        if (lot != null && lot.Interactable)
        {
            lot.Touched();
            if (OnBuildingLotSelected != null)
            {
                OnBuildingLotSelected.Invoke(lot);
            }
        }
    }

    // This method is called from the Village's listener of OnBuildingStart, associated to CACHE's dispatcher.
    // When CACHE dispatcher triggers a building startup, we look for the building lot it belongs to and order it to set it.
    private void OnConstructionStarted(ConstructionProcess process)
    {
        Building building = process.Building;
        // Stadium and HeroesQuarry are excluded, so their construction starts never reassign a
        // lot.
        if (building.Level == -1 && building.Type != BuildingType.Stadium && building.Type != BuildingType.HeroesQuarry)
        // It is a new construction because out of all buildings, only new buildings are under them
        {
            var lot = mBuildingLots.Find(x => x.lotRectangle.Contains(process.Building.Position));
            // The lot gets the building as soon as construction starts; OnConstructionRejected
            // clears it again.
            lot.SetBuilding(process.Building);
        }
    }

    private void OnConstructionRejected(ConstructionProcess process)
    {
        Building building = process.Building;
        if (building.Level == -1 && building.Type != BuildingType.Stadium && building.Type != BuildingType.HeroesQuarry)
        // It is a new construction because out of all buildings, only new buildings are under them
        {
            var lot = mBuildingLots.Find(x => x.lotRectangle.Contains(process.Building.Position));
            // Undoes the SetBuilding done in OnConstructionStarted, returning the lot to empty.
            lot.SetBuilding(null);
        }
    }

    private void OnTrainingStarted(TrainingProcess process)
    {
        // We find the first Train circus that doesn't have any training process occurring, and start a new training process in it.
        var lot =
            mBuildingLots.Find(
                x => x.Building != null && x.Building.Type == BuildingType.TrainCircus && x.Circus.GetAvailableSlots() > 0);

        if (lot != null)
        {
            lot.AssignTraining(process.mObj);
        }
    }

    // We need to subscribe to events that we receive from CACHE backend as well.
    private void Subscribe()
    {
        // Both readiness events go to the same handler, which checks that both singletons are
        // ready.
        Singleton<Cache>.Instance.OnInitialized.AddListener(TryInitialization);
        Singleton<Configuration>.Instance.OnInitialized.AddListener(TryInitialization);
        Singleton<Cache>.Instance.OnBuildingStart.AddListener(OnConstructionStarted);
        Singleton<Cache>.Instance.OnBuildingConstructionRejected.AddListener(OnConstructionRejected);
        Singleton<Cache>.Instance.OnTrainingStarted.AddListener(OnTrainingStarted);

        mGrid.OnTileTouched += OnTileTouched;
    }

    /// <summary>
    /// Mirrors Subscribe, removing exactly the listeners added there.
    /// </summary>
    private void UnSubscribe()
    {
        Singleton<Cache>.Instance.OnInitialized.RemoveListener(TryInitialization);
        Singleton<Configuration>.Instance.OnInitialized.RemoveListener(TryInitialization);
        Singleton<Cache>.Instance.OnBuildingStart.RemoveListener(OnConstructionStarted);
        Singleton<Cache>.Instance.OnBuildingConstructionRejected.RemoveListener(OnConstructionRejected);
        Singleton<Cache>.Instance.OnTrainingStarted.RemoveListener(OnTrainingStarted);

        mGrid.OnTileTouched -= OnTileTouched;
    }

    // We try to populate our lots with CACHE's data, receiving from the backend (server + CACHE)
    private void Initialize()
    {
        // We can't continue if we don't have a stadium visual data (used for dimensions)
        if (mBuildingVisuals.ContainsKey(BuildingType.Stadium))
        {
            // The stadium's size drives both the village offset and the hole left in the lot grid.
            int2 stadiumDimensions = mBuildingVisuals[BuildingType.Stadium].dimensions;

            // Generate our building lots.
            mBuildingLots = GenerateBuildingLots(VillageDimensions, stadiumDimensions, lotDimensions);

            // Initialize building lots with the data we generated.
            InitializeBuildingLots(mBuildingLots, Singleton<Cache>.Instance.Buildings);

            // Initialize training lots with the data we generated
            AssignTrainingProcesses();

            // Generate Bounds.
            GenerateBounds(VillageDimensions, stadiumDimensions, boundDimensions);

            CenterCameraOnVillage();

            // Set before the event fires so listeners already see IsInitialized as true.
            mInitialized = true;
            if (OnInitialized != null)
            {
                OnInitialized.Invoke();
            }
        }
        else
        {
            // Without stadium visual data nothing is generated and mInitialized stays false.
            Debug.LogWarning("A stadium is needed in Building Visuals!!");
            if (OnErrorDuringInitialization != null)
            {
                OnErrorDuringInitialization.Invoke();
            }
        }
    }

    // We generate the lots that can hold building structures.
    private List<BuildingController> GenerateBuildingLots(int2 villageDimensions, int2 stadiumDimensions,
        int2 lotDimensions)
    {
        List<BuildingController> lots = new List<BuildingController>();
        // This first point is where we start creating our village, and so it has to be calculated for all buildings
        // to be placed correctly (stadium and then the other buildings in order depending on some parameters, which are chosen
        // by the server, and we assume it sends us a full village of appropriate size).
        int2 villageOffset = new int2(-(villageDimensions.x - stadiumDimensions.x) / 2,
            -(villageDimensions.y - stadiumDimensions.y) / 2);

        // Generate the stadium
        Rect stadiumLotRect = new Rect(Vector2.zero, stadiumDimensions);
        BuildingController stadium = InstantiateBuildingLot(stadiumLotRect);
        lots.Add(stadium);

        // Generate the remaining buildings
        for (int i = villageOffset.x; i < villageDimensions.x + villageOffset.x; i += lotDimensions.x)
        {
            for (int j = villageOffset.y; j < villageDimensions.y + villageOffset.y; j += lotDimensions.y)
            {
                // We generate the rect that the lot we will instantiate would occupy.
                Rect lotRectangle = new Rect(new Vector2(i, j), lotDimensions);
                // Rect.Overlaps uses strict comparisons, so lots that only touch the stadium's
                // edge are kept.
                if (!stadiumLotRect.Overlaps(lotRectangle))
                {
                    var lot = InstantiateBuildingLot(lotRectangle);
                    lots.Add(lot);
                }
            }
        }
        return lots;
    }

    // We do it for each building lot and we need to be careful because all of them are set to the lot prefab(it starts as a lot).
    // ex: Stadium to the middle of the village and then an area of 3x3 occupied by lots.
    private BuildingController InstantiateBuildingLot(Rect lotRectangle)
    {
        // The lot is placed at the iso position of its rectangle center shifted back half a tile,
        // the same convention used for the balloon and bound blocks.
        BuildingController lot =
            Instantiate(lotPrefab, mGrid.CartesianToIso(lotRectangle.center.x - 0.5f, lotRectangle.center.y - 0.5f),
                Quaternion.identity) as BuildingController;
        lot.transform.SetParent(mLotsParent);
        // This rectangle is what every later lookup by tile position tests against.
        lot.lotRectangle = lotRectangle;
        return lot;
    }

    // We try to give actual buildings to our lots when we just made empty lots. We are planting the buildings over the lots, meaning
    // the empty lots are under any building value
    // Here we generate the grid of the village. However, we are using Server and CACHE information to do it.
    // In a real server side production, first we would sync with the server, which holds the information if a player has a certain building or not.
    // As we do not have a server, we use a CACHE which would import the relation "building - position", just in case we changed what server syncs for us.
    private void InitializeBuildingLots(List<BuildingController> lots, List<Building> buildings)
    {
        // First we populate our buildings with the ones the server sends us.
        for (int i = 0; i < buildings.Count; i++)
        {
            Building building = buildings[i];
            int2 buildingPosition = building.Position;
            // A building whose position falls in no lot is skipped.
            var lot = lots.Find(x => x.lotRectangle.Contains(buildingPosition));
            if (lot != null)
            {
                lot.Init(this, building);
            }
        }

        // We initialize the remaining lots (in case a server sends us standard values or we need generate new lots - new account e.g.)
        for (int i = 0; i < lots.Count; i++)
        {
            BuildingController lot = lots[i];
            // Lots still without a building, or holding one of type Unknown, are initialized as empty
            // lots.
            if (lot.Building == null || lot.Building.Type == BuildingType.Unknown)
            {
                lot.Init(this, null);
            }
        }
    }

    // We assign building lots we couldn't assign starting at scene initialization because they were not ready(ConfigManager)
    private void AssignTrainingProcesses()
    {
        // Training processes that existed before the village was ready go through the same handler
        // as live training starts.
        List<TrainingProcess> processList = Singleton<Cache>.Instance.TrainingProcesses;
        for (int i = 0; i < processList.Count; i++)
        {
            OnTrainingStarted(processList[i]);
        }
    }

    private void GenerateBounds(int2 villageDimensions, int2 stadiumDimensions, int2 boundDimensions)
    {
        // This first point is where we start creating our village, and so it has to be calculated for all buildings
        // to be placed correctly (stadium and then the other buildings in order depending on some parameters, which are chosen
        // by the server, and we assume it sends us a full village of appropriate size).
        int2 villageOffset = new int2(-(villageDimensions.x - stadiumDimensions.x) / 2,
            -(villageDimensions.y - stadiumDimensions.y) / 2);

        // Generate the village area
        Rect villageRectangle = new Rect(villageOffset, villageDimensions);

        // Create the area bounds.
        int2 boundAreaOffset = villageOffset - boundDimensions * 2;

        for (int i = boundAreaOffset.x; i < boundAreaOffset.x + boundDimensions.x * 4 + villageDimensions.x; i += boundDimensions.x)
        {
            for (int j = boundAreaOffset.y; j < boundAreaOffset.y + boundDimensions.y * 4 + villageDimensions.y; j += boundDimensions.y)
            {
                // We generate the rect that the lot we will instantiate would occupy.
                Rect boundRectangle = new Rect(new Vector2(i, j), boundDimensions);
                // Blocks overlapping the village are skipped, leaving a ring two blocks thick on
                // every side.
                if (!villageRectangle.Overlaps(boundRectangle))
                {
                    InstantiateBoundsBlock(boundRectangle);
                }
            }
        }
    }
    
    private BoundsBlock InstantiateBoundsBlock(Rect blockRectangle)
    {
        BoundsBlock block =
            Instantiate(boundsBlockPrefab, mGrid.CartesianToIso(blockRectangle.center.x - 0.5f, blockRectangle.center.y - 0.5f),
                Quaternion.identity) as BoundsBlock;
        block.transform.SetParent(mBoundsParent);
        return block;
    }
}
