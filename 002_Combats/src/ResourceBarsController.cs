using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Controller for the resource bar.
/// </summary>
public class ResourceBarsController : MonoBehaviour
{
  /// <summary>
  /// Reference to the gold bar.
  /// </summary>
  public BarController goldBar;

  /// <summary>
  /// Reference to the mana bar.
  /// </summary>
  public BarController manaBar;

  /// <summary>
  /// Bar that displays the amount of available trainings slots.
  /// </summary>
  public BarController trainSlotsBar;

  /// <summary>
  /// Reference to the shields bar.
  /// </summary>
  public BarController coinsBar;

  /// <summary>
  /// Reference to the buy shields button.
  /// </summary>
  public Button addShieldsButton;

  /// <summary>
  /// List of resource-bars pairs.
  /// </summary>
  private List<ResourceBarElement> mResourceBars;

  /// <summary>
  /// Stadium building instance, used to access its properties.
  /// </summary>
  private Building mStadium;

  /// <summary>
  /// User instance, used to access its properties.
  /// </summary>
  private User mUser;

  /// <summary>
  /// Last gold amount in the bar.
  /// </summary>
  private int mLastGoldValue = -1;

  /// <summary>
  /// Last mana amount in the bar.
  /// </summary>
  private int mLastManaValue = -1;

  /// <summary>
  /// Last shields amount in the bar.
  /// </summary>
  private int mLastShieldsValue = -1;

  /// <summary>
  /// Called when the object is awake and not been initialized.
  /// </summary>
  private void Awake()
  {
    if (goldBar == null || manaBar == null || coinsBar == null)
    {
      Debug.LogWarning("HudController: Please asign controller in Unity Editor mode for better performance");

      goldBar = GameObject.Find("GoldBar").transform.GetComponent<BarController>();
      manaBar = GameObject.Find("ManaBar").transform.GetComponent<BarController>();
      coinsBar = GameObject.Find("CoinsBar").transform.GetComponent<BarController>();
    }

    mResourceBars = new List<ResourceBarElement>();
    mResourceBars.Add(new ResourceBarElement(ResourceBar.Gold, goldBar));
    mResourceBars.Add(new ResourceBarElement(ResourceBar.Mana, manaBar));
    mResourceBars.Add(new ResourceBarElement(ResourceBar.TrainingSlot, trainSlotsBar));
    mResourceBars.Add(new ResourceBarElement(ResourceBar.Shields, coinsBar));
  }

  /// <summary>
  /// Called on creation.
  /// </summary>
  private void Start()
  {
    // Try to initialize until user and configuration are build up
    TryInitialization();
    Singleton<Cache>.Instance.OnInitialized.AddListener(TryInitialization);
    Singleton<Configuration>.Instance.OnInitialized.AddListener(TryInitialization);
  }

  /// <summary>
  /// Called on destroy.
  /// </summary>
  private void OnDestroy()
  {
    // Unsubscribe from events
    Unsubscribe();
  }

  /// <summary>
  /// Initialization.
  /// </summary>
  private void TryInitialization()
  {
    // If initialized, setup the bars
    if (Singleton<Cache>.Instance.IsInitialized && Singleton<Configuration>.Instance.IsInitialized)
    {
      mUser = Singleton<Cache>.Instance.User;

      // Find the stadium building instance
      mStadium = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium);

      SetupBars(mStadium);
      UpdateBars(mUser);
      UpdateTrainingSlotsBar();

      // Subscribe to events
      Subscribe();
    }
  }

  /// <summary>
  /// Show and hide relevant bars depending on a list.
  /// </summary>
  /// <param name="barList">Bars to show. All other bars hide.</param>
  public void ShowBars(ResourceBar[] barList)
  {
    List<ResourceBar> bars = new List<ResourceBar>(barList);

    for (int i = 0; i < mResourceBars.Count; i++)
    {
      var element = mResourceBars[i];

      if (bars.Contains(element.resource))
      {
        ShowBar(element.bar);
      }
      else
      {
        HideBar(element.bar);
      }
    }
  }

  /// <summary>
  /// Open the shop menu.
  /// </summary>
  public void OpenShopMenu()
  {
    Singleton<HudController>.Instance.OpenMenu(MenuType.ShieldsShop);
  }

  /// <summary>
  /// Show a bar.
  /// </summary>
  /// <param name="bar">Bar to show.</param>
  private void ShowBar(BarController bar)
  {
    bar.gameObject.SetActive(true);
  }

  /// <summary>
  /// Hide a bar.
  /// </summary>
  /// <param name="bar">Bar to hide.</param>
  private void HideBar(BarController bar)
  {
    bar.gameObject.SetActive(false);
  }

  /// <summary>
  /// Update the bar with the user resources.
  /// </summary>
  /// <param name="user">User to use resources of.</param>
  private void UpdateBars(User user)
  {
    // Don't update the text unless we have to
    if (user.GoldStored != mLastGoldValue)
    {
      goldBar.BarValue = user.GoldStored;
    }

    if (user.ManaStored != mLastManaValue)
    {
      manaBar.BarValue = user.ManaStored;
    }

    if (user.Shields != mLastShieldsValue)
    {
      coinsBar.BarValue = user.Shields;
    }
  }

  /// <summary>
  /// Initialize every bar with respective maximum capability and texts.
  /// </summary>
  /// <param name="stadium">Stadium to obtain the level from.</param>
  private void SetupBars(Building stadium)
  {
    goldBar.MaximumValue = GetStorageCap(Resource.Gold);
    manaBar.MaximumValue = GetStorageCap(Resource.Mana);
  }

  /// <summary>
  /// Returns the storage cap for a given resource.
  /// </summary>
  /// <param name="resource">Resource to obtain the cap of.</param>
  /// <returns>Storage cap for the given resource.</returns>
  private int GetStorageCap(Resource resource)
  {
    // Get the stadium configuration
    int level = mStadium.Level < 0 ? 0 : mStadium.Level;
    
    return Singleton<Configuration>.Instance.Buildings.GetConfiguration(BuildingType.Stadium)
                                                         .LevelProperties[level]
                                                         .GetStoreCap(resource);
  }

  /// <summary>
  /// Updates the "available training slots" bar.
  /// </summary>
  private void UpdateTrainingSlotsBar()
  {
    var slotsBuilder = new StringBuilder();
    int availableSlots = Singleton<Cache>.Instance.AvailableTrainingSlots;
    int usedSlots = availableSlots - Singleton<Cache>.Instance.FreeTrainingSlots;

    slotsBuilder.AppendFormat("{0} / {1}", usedSlots, availableSlots);

    trainSlotsBar.innerText.text = slotsBuilder.ToString();
  }

  /// <summary>
  /// Called when a hud menu opens. Disable shop buttons when the shields shop opens.
  /// </summary>
  private void OnMenuShown(HudMenu menu)
  {
    if (menu.GetMenuType() == MenuType.ShieldsShop)
    {
      addShieldsButton.interactable = false;
    }
  }

  /// <summary>
  /// Called when a hud menu closes. Activate shop buttons when the shields shop closes.
  /// </summary>
  private void OnMenuRemoved(HudMenu menu)
  {
    if (menu.GetMenuType() == MenuType.ShieldsShop)
    {
      addShieldsButton.interactable = true;
    }
  }

  /// <summary>
  /// Called when a building changes, since it might affect the training slots.
  /// </summary>
  /// <param name="process">Building that finished.</param>
  private void OnBuildingChanges(ConstructionProcess process)
  {
    if (process.Building.Type == BuildingType.TrainCircus)
    {
      UpdateTrainingSlotsBar();
    }
  }

  /// <summary>
  /// Called when training events happen.
  /// </summary>
  /// <param name="process">Training that started.</param>
  private void OnTrainingEvent(TrainingProcess process)
  {
    UpdateTrainingSlotsBar();
  }

  /// <summary>
  /// Subscribe for events.
  /// </summary>
  private void Subscribe()
  {
    Singleton<HudController>.Instance.OnMenuShown += OnMenuShown;
    Singleton<HudController>.Instance.OnMenuClosed += OnMenuRemoved;
    mUser.OnUserChanged += UpdateBars;
    mStadium.OnBuildingFinishConstructing += SetupBars;
    Singleton<Cache>.Instance.OnBuildingStart.AddListener(OnBuildingChanges);
    Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnBuildingChanges);
    Singleton<Cache>.Instance.OnBuildingConstructionRejected.AddListener(OnBuildingChanges);
    Singleton<Cache>.Instance.OnTrainingStarted.AddListener(OnTrainingEvent);
    Singleton<Cache>.Instance.OnTrainingFinished.AddListener(OnTrainingEvent);
    Singleton<Cache>.Instance.OnTrainingRejected.AddListener(OnTrainingEvent);
  }

  /// <summary>
  /// Unsubscribe for events.
  /// </summary>
  private void Unsubscribe()
  {
    if (Singleton<HudController>.Instance != null)
    {
      Singleton<HudController>.Instance.OnMenuShown -= OnMenuShown;
      Singleton<HudController>.Instance.OnMenuClosed -= OnMenuRemoved;
    }
    if (mUser != null)
    {
      mUser.OnUserChanged -= UpdateBars;
    }
    if (mStadium != null)
    {
      mStadium.OnBuildingFinishConstructing -= SetupBars;
    }
    if (Singleton<Cache>.Instance != null)
    {
      Singleton<Cache>.Instance.OnBuildingStart.RemoveListener(OnBuildingChanges);
      Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnBuildingChanges);
      Singleton<Cache>.Instance.OnBuildingConstructionRejected.RemoveListener(OnBuildingChanges);
      Singleton<Cache>.Instance.OnTrainingStarted.RemoveListener(OnTrainingEvent);
      Singleton<Cache>.Instance.OnTrainingFinished.RemoveListener(OnTrainingEvent);
      Singleton<Cache>.Instance.OnTrainingRejected.RemoveListener(OnTrainingEvent);
    }
  }

  /// <summary>
  /// Describes the relation between a resource and the bar it updates.
  /// </summary>
  private struct ResourceBarElement
  {
    public ResourceBar resource;
    public BarController bar;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="resource">Resource being displayed.</param>
    /// <param name="bar">Bar displaying the resource.</param>
    public ResourceBarElement(ResourceBar resource, BarController bar)
    {
      this.resource = resource;
      this.bar = bar;
    }
  }
}
