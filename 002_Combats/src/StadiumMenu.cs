/*
 * Drives the stadium HUD screen: places the field slots for the team's formation and spawns a
 * StadiumFighter for each team fighter. Setup waits until both the cache and the configuration
 * report they are initialized, and it is retried from Start and on every focus gain, but runs only
 * once. After setup, formation changes from the FormationController move the field slots to that
 * formation's positions and play a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StadiumMenu : HudMenu
{
	public static readonly MenuType MENU_TYPE = MenuType.Stadium;
	private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[] { ResourceBar.Mana, ResourceBar.TrainingSlot};

	[Header("Prefabs")]
	public StadiumFighter StadiumFighterPrefab;

	[Header("References")]
	public RectTransform FieldSlotsContainer;
	public DraggableSoldierSlot[] FieldSlots;
	public DraggableSoldierSlot[] BackupSlots;
	public List<FormationDefinition> FormationDefinitions;
	public FormationController FormationController;
	public Button CombatsButton;

	private List<StadiumFighter> mFighterList;

	/// <summary>
	/// Backup slots listed here are recycled at the start of initialization.
	/// </summary>
	private List<DraggableSoldierSlot> mBackupSlots = new List<DraggableSoldierSlot>();
	private bool mInitialized;

	private Team mTeam;

	#region Unity callbacks

	private void Start()
	{
		TryInit();
	}

	private void OnDestroy()
	{
		Unsubscribe(FormationController);
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Safe to call repeatedly; the mInitialized flag makes the setup body run at most once.
	/// </summary>
	public void TryInit()
	{
		// Wait for the cache to download team progress before initializing
		if (!mInitialized && Singleton<Cache>.Instance.IsInitialized && Singleton<Configuration>.Instance.IsInitialized)
		{
			CleanUpBackupSlots();

			mTeam = Singleton<Cache>.Instance.Team;
			// The controller is initialized before subscribing, then the slots are placed for the
			// saved formation.
			FormationController.Init(mTeam);
			Subscribe(FormationController);
			RepositionFieldSlots(mTeam.Formation);

			List<Fighter> players = Singleton<Cache>.Instance.Team.Fighters;
			GenerateStadiumFighters(players);

			mInitialized = true;
		}
	}

	public void HideCombatsButton()
	{
		CombatsButton.gameObject.SetActive(false);
	}

	public void ShowCombatsButton()
	{
		CombatsButton.gameObject.SetActive(true);
	}

	public void HideFormationToggles()
	{
		FormationController.gameObject.SetActive(false);
	}

	public void ShowFormationToggles()
	{
		FormationController.gameObject.SetActive(true);
	}

	#endregion

	#region Getters

	public List<StadiumFighter> FighterList {
		// Returns a copy, so callers can change the list without touching the menu's own.
		get { return new List<StadiumFighter>(mFighterList); }
	}

	#endregion

	#region Inherited callbacks
	public override ResourceBar[] GetBarsRequired()
	{
		return BARS_REQUIRED;
	}

	public override MenuType GetMenuType()
	{
		return MENU_TYPE;
	}

	public override string GetTitle()
	{
		return null;
	}

	public override void OnFocusGained()
	{
		base.OnFocusGained();

		TryInit();
	}

	public override void OnRemoval()
	{

	}

	#endregion

	#region Callbacks

	private void OnFormationSelected(Formation formation)
	{
		RepositionFieldSlots(formation);
	}

	#endregion

	#region Private methods

	private void CleanUpBackupSlots()
	{
		for (int i = 0; i < mBackupSlots.Count; ++i)
		{
			mBackupSlots[i].Recycle();
		}
		mBackupSlots.Clear();
	}

	/// <summary>
	/// Replaces the list on each call; localScale is reset after Spawn so each fighter shows at
	/// unit scale.
	/// </summary>
	private void GenerateStadiumFighters(List<Fighter> fighterList)
	{
		mFighterList = new List<StadiumFighter>();
		for (int i = 0; i < fighterList.Count; ++i)
		{
			Fighter fighter = fighterList[i];
			StadiumFighter stadiumFighter = StadiumFighterPrefab.Spawn();
			stadiumFighter.Init(fighter);
			stadiumFighter.transform.localScale = Vector3.one;
			mFighterList.Add(stadiumFighter);
		}
	}

	/// <summary>
	/// Uses the first definition whose formation matches; with no match nothing moves and no sound
	/// plays. The definition needs at least as many positions as there are field slots, because
	/// slot i takes positions[i].
	/// </summary>
	private void RepositionFieldSlots(Formation formation)
	{
		FormationDefinition formationDefinition = FormationDefinitions.Find(x => x.formation == formation);
		if (formationDefinition != null)
		{
			Singleton<SoundManager>.Instance.PlaySoundByName("FormationChange");
			for (int i = 0; i < FieldSlots.Length; ++i)
			{
				FieldSlots[i].ReassignPosition(GetCanvasPosition(formationDefinition.positions[i]));
			}
		}
	}


	/// <summary>
	/// Treats the stored position as an offset from the main camera, projects it to screen space,
	/// then converts that screen point into FieldSlotsContainer's local space.
	/// </summary>
	private Vector2 GetCanvasPosition(Vector3 position)
	{
		Vector2 localPosition;
		Vector3 worldPosition = position + Camera.main.transform.position;
		Vector2 viewportPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(FieldSlotsContainer, viewportPoint, Camera.main, out localPosition);
		return localPosition;
	}

	/// <summary>
	/// Both methods act on the FormationController field.
	/// </summary>
	private void Subscribe(FormationController formationController)
	{
		FormationController.OnFormationChanged += OnFormationSelected;
	}

	private void Unsubscribe(FormationController formationController)
	{
		FormationController.OnFormationChanged -= OnFormationSelected;
	}

	#endregion
}
