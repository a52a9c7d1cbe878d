/*
 * Displays one fighter attribute as a bar with its next training cost, and runs the train button.
 * Init binds the bar to a fighter and to the cached stadium, and subscribes to their events so
 * attribute, training, health and construction changes redraw the bar. The button either starts
 * training, possibly after a shield exchange for missing mana or for freeing a training slot, or
 * offers to finish the current training for shields through a FreeTrainingDialogController. The
 * stadium level sets both the bar's maximum and the training cap checked before training.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TrainingAttributeBar : MonoBehaviour
{

	public Attribute Attribute;
    [Header("References")]
    public Text Value;
    public Slider Bar;
    public Transform TimeCostTransform;
    public Text TimeText;
    public Transform ManaCostTransform;
    public Text ManaCostText;
    public Text Requirements;
	public Button TrainButton;
	public Image ButtonImage;
	public RectTransform TrainingMarker;
	public Text FinishingCost;

    [Header("Button Icons")]
	public Sprite PlusIcon;
	public Sprite ShieldsIcon;

	public GameObject StartTrainingParticles;
	public GameObject FinishTrainingParticles;

    /// <summary>
    /// The stadium building found in the cache; its level sets the training cap.
    /// </summary>
    private Building mStadium;
    private Fighter mFighter;
    /// <summary>
    /// The cost of raising the attribute by one level from its current value, refreshed in
    /// UpdateVisuals.
    /// </summary>
    private TrainingCost mNextTrainingCost;

    private static readonly string FINISH_TRAINING_TITLE = "046.text.title";
    private static readonly string FINISH_TRAINING_BODY = "046.text.content";

    public static readonly string DIALOG_901_TITLE = "901.text.title";
    public static readonly string DIALOG_901_CONTENT = "901.text.content";
    public static readonly string DIALOG_901_BUY = "text.buy";
	public static readonly string MAX_LEVEL_REACHED = "043.text.max.level.reached";
	public static readonly string STADIUM_LEVEL_REQUIRED = "043.text.requeriments";

    /// <summary>
    /// Shield price of the missing mana, stored by StartTraining and checked when the exchange is
    /// accepted.
    /// </summary>
    private int mShieldsCost;

	#region Inherited methods

    /// <summary>
    /// Handlers are removed from the fighter and stadium, which can outlive this bar.
    /// </summary>
    private void OnDestroy()
    {
        if (mFighter != null)
        {
            Unsubscribe(mFighter);
        }

        if (mStadium != null)
        {
            Unsubscribe(mStadium);
        }
    }

	#endregion

	#region Public methods

	/// <summary>
	/// Removing the old fighter's and stadium's handlers first means repeated Init calls never
	/// stack duplicate handlers.
	/// </summary>
	public void Init(Fighter fighter)
	{
        if (mFighter != null)
        {
            Unsubscribe(mFighter);
        }

        if (mStadium != null)
        {
            Unsubscribe(mStadium);
        }
  
		mFighter = fighter;
        mStadium = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium);
        // The bar's maximum must be set before OnFighterChange assigns the attribute value.
        SetupBar(mStadium);
        Subscribe(mStadium);
   
        OnFighterChange(mFighter, Attribute);
        SetButtonInteractable(mFighter);
		Subscribe(mFighter);

		// A fighter already training when bound gets its marker and timer at once, as a start
		// event would have.
		if (mFighter.IsTraining)
		{
			OnFighterStartsTraining(mFighter);
		}
   	}
    
    /// <summary>
    /// Heroes use a per-fighter cap, others a cap shared per attribute; both depend on the stadium
    /// level.
    /// </summary>
    public void SetupBar(Building stadium)
    {
        Bar.maxValue = mFighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.TrainingCap(mFighter.ID, Attribute, stadium.Level) : Singleton<Configuration>.Instance.FightersTrainingCost.TrainingCap(Attribute, stadium.Level);
    }

	public void OnTrainingClick()
	{
		if (!mFighter.IsTraining)
		{
			StartTraining();
		}
		else
		{
			FinishTraining();
		}
	}

    #endregion

    #region Private methods

    /// <summary>
    /// Tries to start training this attribute. With a free slot it checks the stadium cap and the
    /// mana shortfall; with no free slot but at least one slot it offers to finish the earliest
    /// training for shields; with no slots at all it shows Dialog_047.
    /// </summary>
    private void StartTraining()
    {
        if (Singleton<Cache>.Instance.FreeTrainingSlots > 0)
        {
            Int32 stadiumLevel = Singleton<Cache>.Instance.Buildings.Find(x => x.Type == BuildingType.Stadium).Level;

            int maxLevel = mFighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.TrainingCap(mFighter.ID, Attribute, stadiumLevel) : Singleton<Configuration>.Instance.FightersTrainingCost.TrainingCap(Attribute, stadiumLevel);

            // Training is allowed only while the attribute is below the stadium's cap; otherwise
            // Dialog_044 is shown.
            if (maxLevel > mFighter.GetAttribute(Attribute))
            {
                int manaRequired = Checker.ExtraManaRequired(mFighter, Attribute,mFighter.GetAttribute(Attribute));

                // A positive value means mana is short; the shortfall is converted to shields and
                // training starts only after the exchange is accepted.
                if (manaRequired > 0)
                {
                    mShieldsCost = Singleton<Configuration>.Instance.ConversionValues.Convert(Resource.Mana, manaRequired);
                    Singleton<DefaultDialogManager>.Instance.ExchangeForShieldsDialog(Resource.Mana, manaRequired, mShieldsCost, OnExchangeShieldsToTrainAccept, () => { });
                }
                else
                {
                    Singleton<Cache>.Instance.FighterTrain(mFighter, Attribute, true);
					StartTrainingTriggerParticles();
                }
            }
            else
            {
                Singleton<DefaultDialogManager>.Instance.ShowDialogId(Dialogs.DialogId.Dialog_044);
            }
        }
        else if (Singleton<Cache>.Instance.TotalTrainingSlots > 0)
        {
            // The dialog component lives on the dialog manager's object and removes itself once
            // answered.
            FreeTrainingDialogController controller = Singleton<DefaultDialogManager>.Instance.gameObject.AddComponent<FreeTrainingDialogController>();
            controller.Init();
            Subscribe(controller, OnAcceptExchangeShieldsToFreeATrainingSlot);
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowDialogId(Dialogs.DialogId.Dialog_047);
        }
    }

    /// <summary>
    /// Offers to finish this fighter's own training early, with its own title and body text.
    /// </summary>
    private void FinishTraining()
    {
        FreeTrainingDialogController controller = Singleton<DefaultDialogManager>.Instance.gameObject.AddComponent<FreeTrainingDialogController>();
        Localisation localisation = Singleton<Configuration>.Instance.Localization;
        controller.Init(mFighter, localisation.GetText(FINISH_TRAINING_TITLE), localisation.GetText(FINISH_TRAINING_BODY));
        Subscribe(controller, OnAcceptExchangeShieldsToFinishThisFightersTraining);
    }

    /// <summary>
    /// Checks shields against the cost saved when the dialog was opened; too few shields shows the
    /// buy-shields dialog.
    /// </summary>
    private void OnExchangeShieldsToTrainAccept()
    {
        if (Singleton<Cache>.Instance.User.Shields >= mShieldsCost)
        {
            Singleton<Cache>.Instance.FighterTrain(mFighter, Attribute, true);
			StartTrainingTriggerParticles();
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(DIALOG_901_TITLE, DIALOG_901_CONTENT, DIALOG_901_BUY, OnBuyShieldsAccept, () => { }, Dialogs.DialogId.Dialog_901);
        }
    }

    private void OnBuyShieldsAccept()
    {
        Singleton<HudController>.Instance.OpenMenu(MenuType.ShieldsShop);
    }

    /// <summary>
    /// The dialog passes its live cost, so the shield check uses the price shown at the moment of
    /// acceptance.
    /// </summary>
    private void OnAcceptExchangeShieldsToFinishThisFightersTraining(Fighter fighter, int shieldCost)
    {
        if (Singleton<Cache>.Instance.User.Shields >= shieldCost)
        {
            Singleton<Cache>.Instance.FighterFinishTraining(mFighter);
			FinishTrainingTriggerParticles();
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(DIALOG_901_TITLE, DIALOG_901_CONTENT, DIALOG_901_BUY, OnBuyShieldsAccept, () => { }, Dialogs.DialogId.Dialog_901);
        }
    }

    /// <summary>
    /// Finishes the training of the fighter the dialog chose, which can be a different fighter,
    /// freeing a slot, and then retries StartTraining from the beginning.
    /// </summary>
    private void OnAcceptExchangeShieldsToFreeATrainingSlot(Fighter fighter, int shieldCost)
    {
        if (Singleton<Cache>.Instance.User.Shields >= shieldCost)
        {
            Singleton<Cache>.Instance.FighterFinishTraining(fighter);
            StartTraining();
        }
        else
        {
            Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(DIALOG_901_TITLE, DIALOG_901_CONTENT, DIALOG_901_BUY, OnBuyShieldsAccept, () => { }, Dialogs.DialogId.Dialog_901);
        }
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Runs only when the changed attribute is this bar's. UpdateVisuals goes first because it
    /// shows the mana cost and UpdateTrainingVisuals then hides it while training.
    /// </summary>
    public void OnFighterChange(Fighter fighter, Attribute attribute)
	{
		if (attribute == Attribute)
		{
            UpdateVisuals(fighter);
			UpdateTrainingVisuals(fighter);
		}
    }

	/// <summary>
	/// The training bar gets a child TimeController that shows the remaining time and finishing
	/// cost; other bars only recheck their buttons, since one attribute in training disables them.
	/// </summary>
	private void OnFighterStartsTraining(Fighter fighter)
	{
		if (fighter.AttributeTraining == Attribute)
        {
            UpdateTrainingVisuals(fighter);

            GameObject timeControllerGo = new GameObject("TimeController");
            timeControllerGo.transform.SetParent(transform);
            TrainingProcessBarController timeController = timeControllerGo.AddComponent<TrainingProcessBarController>();
			timeController.Init(mFighter, TimeText, FinishingCost);
		}
        else
        {
            SetButtonInteractable(fighter);
        }
	}

	/// <summary>
	/// Finishing may have raised the attribute, so the bar, costs, marker and button are all
	/// redrawn.
	/// </summary>
	private void OnFighterFinishTraining(Fighter fighter)
	{
        SetupBar(mStadium);
        UpdateVisuals(fighter);
		UpdateTrainingVisuals(fighter);
		SetButtonInteractable(fighter);
	}

    /// <summary>
    /// A new stadium level changes the cap, so the bar maximum and the requirement text are
    /// refreshed.
    /// </summary>
    private void OnStadiumConstructionFinished(Building stadium)
    {
        SetupBar(stadium);
        UpdateVisuals(mFighter);
        UpdateTrainingVisuals(mFighter);
        SetButtonInteractable(mFighter);
    }
    #endregion

    #region Visuals Update

    /// <summary>
    /// Sets the bar and number to the attribute, then shows either a requirement message or the
    /// next training's time and mana costs.
    /// </summary>
    private void UpdateVisuals(Fighter fighter)
	{
		int attribute = fighter.GetAttribute(Attribute);
        Bar.value = attribute;
		Value.text = attribute.ToString();

        TrainPlayers trainPlayers = fighter.IsHero ? (TrainPlayers)Singleton<Configuration>.Instance.HeroesTrainingCost : (TrainPlayers)Singleton<Configuration>.Instance.FightersTrainingCost;
        int maxAttributeLevel = fighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.MaxAttributeLevel(fighter.ID, Attribute) : Singleton<Configuration>.Instance.FightersTrainingCost.MaxAttributeLevel(Attribute);
        int maxLevelStadiumCanTrain = fighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.TrainingCap(fighter.ID, Attribute, mStadium.Level) : Singleton<Configuration>.Instance.FightersTrainingCost.TrainingCap(Attribute, mStadium.Level);

        // The absolute maximum is checked first, so the max-level message wins when both limits
        // are reached.
        bool isMaxLevelReached = fighter.GetAttribute(Attribute) >= maxAttributeLevel;
        bool isMaxStadiumLevelReached = fighter.GetAttribute(Attribute) >= maxLevelStadiumCanTrain;

        if (isMaxLevelReached || isMaxStadiumLevelReached)
        {
            TimeCostTransform.gameObject.SetActive(false);
            ManaCostTransform.gameObject.SetActive(false);
            Requirements.gameObject.SetActive(true);

            if (isMaxLevelReached)
            {
                Requirements.text = Singleton<Configuration>.Instance.Localization.GetText(MAX_LEVEL_REACHED);
            }
            else if (isMaxStadiumLevelReached)
            {
                // Looks up the rank of the next level: for attribute 5 it asks for the rank of
                // level 6, and the text shows one more than that rank's required stadium level.
                Rank rank = trainPlayers.GetRank(fighter.GetAttribute(Attribute) + 1);

                int levelRequired = trainPlayers.StadiumLevelRequired(rank) + 1;

                Requirements.text = Singleton<Configuration>.Instance.Localization.GetText(STADIUM_LEVEL_REQUIRED, levelRequired.ToString());
            }
        }
        else 
        {
            TimeCostTransform.gameObject.SetActive(true);
            ManaCostTransform.gameObject.SetActive(true);
            Requirements.gameObject.SetActive(false);

            // Heroes need the per-fighter cost lookup, so trainPlayers is cast back to TrainHeroes
            // for them.
            mNextTrainingCost = fighter.IsHero ? ((TrainHeroes)trainPlayers).Cost(fighter.ID, Attribute, attribute) : trainPlayers.Cost(Attribute, attribute);

            TimeText.text = TimeUtils.GetVerboseTime(mNextTrainingCost.GetCost(Resource.Time));
            ManaCostText.text = mNextTrainingCost.GetCost(Resource.Mana).ToString();
        }
	}

	/// <summary>
	/// While this attribute trains, the button shows the shields icon and the finishing cost
	/// replaces the mana cost.
	/// </summary>
	private void UpdateTrainingVisuals(Fighter fighter)
	{
		TrainingMarker.gameObject.SetActive(fighter.IsTraining && fighter.AttributeTraining == Attribute);
		if (fighter.IsTraining && fighter.AttributeTraining == Attribute)
		{
			ButtonImage.overrideSprite = ShieldsIcon;
			ManaCostTransform.gameObject.SetActive(false);
			FinishingCost.gameObject.SetActive(true);
        }
		else
		{
			ButtonImage.overrideSprite = PlusIcon;
			FinishingCost.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reaching only the stadium cap leaves the button enabled; StartTraining then shows
	/// Dialog_044.
	/// </summary>
	private void SetButtonInteractable(Fighter fighter)
	{
        TrainPlayers trainPlayers = fighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost : (TrainPlayers)Singleton<Configuration>.Instance.FightersTrainingCost;
        int maxAttributeLevel = fighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.MaxAttributeLevel(fighter.ID, Attribute) : Singleton<Configuration>.Instance.FightersTrainingCost.MaxAttributeLevel(Attribute);
        int maxLevelStadiumCanTrain = fighter.IsHero ? Singleton<Configuration>.Instance.HeroesTrainingCost.TrainingCap(fighter.ID, Attribute, mStadium.Level) : Singleton<Configuration>.Instance.FightersTrainingCost.TrainingCap(Attribute, mStadium.Level);

        bool isMaxLevelReached = fighter.GetAttribute(Attribute) >= maxAttributeLevel;
        bool isMaxStadiumLevelReached = fighter.GetAttribute(Attribute) >= maxLevelStadiumCanTrain;

        // The button is disabled while another attribute trains, at the absolute max level, or
        // when health is zero or below.
        if ((fighter.IsTraining && mFighter.AttributeTraining != Attribute) ||
            (isMaxLevelReached || fighter.Health <= 0))
        {
            TrainButton.interactable = false;
        }
        else
        {
            TrainButton.interactable = true;
        }
	}

	#endregion

	#region Events

	private void Subscribe(Fighter fighter)
	{
		fighter.OnFighterAttributeChange += OnFighterChange;
		fighter.OnFighterStartsTraining += OnFighterStartsTraining;
		fighter.OnFighterFinishTraining += OnFighterFinishTraining;
        // Health changes only affect whether the button can be used, so they go straight to
        // SetButtonInteractable.
        fighter.OnFighterHealthChange += SetButtonInteractable;
	}

	private void Unsubscribe(Fighter fighter)
	{
		fighter.OnFighterAttributeChange -= OnFighterChange;
		fighter.OnFighterStartsTraining -= OnFighterStartsTraining;
		fighter.OnFighterFinishTraining -= OnFighterFinishTraining;
        fighter.OnFighterHealthChange -= SetButtonInteractable;
	}

    /// <summary>
    /// Only the accept callback is added; a cancel needs no action here.
    /// </summary>
    private void Subscribe(FreeTrainingDialogController dialogController, FighterDialogExchangeEvent callback)
    {
        dialogController.OnAcceptExchange += callback;
    }

    private void Subscribe(Building stadium)
    {
        stadium.OnBuildingFinishConstructing += OnStadiumConstructionFinished;
    }

    private void Unsubscribe(Building stadium)
    {
        stadium.OnBuildingFinishConstructing -= OnStadiumConstructionFinished;
    }

    #endregion

	#region Particle spawning

	/// <summary>
	/// The effect spawns at the "Health Zone" child of this bar's grandparent, so that hierarchy
	/// must exist.
	/// </summary>
	private void StartTrainingTriggerParticles()
	{
		if (StartTrainingParticles != null)
		{
			StartTrainingParticles.Spawn(transform.parent.parent.Find("Health Zone").position);
		}
	}

	private void FinishTrainingTriggerParticles()
	{
		if(FinishTrainingParticles != null)
		{
			FinishTrainingParticles.Spawn(transform.parent.parent.Find("Health Zone").position);
		}
	}

	#endregion
}
