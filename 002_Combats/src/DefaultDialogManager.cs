/*
 * Drives one shared modal panel that every dialog type reuses. Each Show method first calls
 * hideAll, which activates the modal root and hides the optional sub-panels, then fills in and
 * reveals only the widgets that dialog needs and rewires the button listeners. Data-driven dialogs
 * live in listOfDialogs under a key joined from a dialog id name and a building type name: Awake
 * creates the map, RegisterDialog fills it, and ShowDialogId, ShowInfoDialog and the GetDialog
 * methods read it. The other dialogs are built from their arguments plus the Configuration
 * singleton's localization and building tables. Button clicks end in ClosePanel, which deactivates
 * the modal root and raises OnDialogClosed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using static Dialogs;

/// <summary>
/// None of the public widget fields is assigned in this class, so each must be set in the Unity
/// inspector; an empty reference only shows up as an exception in whichever Show method touches it.
/// </summary>
public class DefaultDialogManager : Singleton<DefaultDialogManager>
{
    [Header("Visual Data")]
    public ResourceVisualData[] ResourceVisuals;

    [Space(5)]
    [Header("General")]
    public GameObject modalPanelObject;

    [Space(5)]
    [Header("Title")]
    public Text titleText;
    public GameObject closeButton;

    [Space(5)]
    [Header("Buttons")]
    public Button button1;
    public Button button2;
    public Button button3;
    public Text button1Text;
    public Text button2Text;
    public Text button3Text;

    [Header("Info Panel")]
    [Space(5)]
    public GameObject infoPanel;
    public Image icon1;
    public Image infoTrainingIcon;
    public Image infoStadiumIcon;
    public BarController slider1;
    public Text slider1TitleText;
    public Text slider1ContentText;

    public BarController slider2;
    public Image icon2;
    public Text slider2TitleText;
    public Text slider2ContentText;

    public Image icon3;
    public BarController slider3;
    public Text slider3TitleText;
    public Text slider3ContentText;

    public Image infoSprite;

    [Space(5)]
    [Header("Centered Text")]
    public GameObject centeredTextPanel;
    public Text CenteredText;

    [Header("Cost Panel")]
    [Space(5)]
    public GameObject costPanel;
    public Text costText;

    [Space(5)]
    [Header("Buttons Generic")]
    public Sprite acceptSprite;
    public Sprite declineSprite;
    public string acceptId;
    public string declineId;


    [Space(5)]
    [Header("Payment Panel")]
    public GameObject paymentPanel;
    public Text needText;
    public Text quantityText;
    public Text buyText;
    public GameObject resourceObject;
    public Image goldIcon;
    public Image manaIcon;
    public Button paymentButton;
    public Text paymentText;
    public Image paymentButtonResourceImage;

    [Space(5)]
    [Header("Buttons Panel")]
    public GameObject buttonsPanel;

    [Space(5)]
    [Header("Upgrade Panel")]
    public GameObject upgradePanel;
    public GameObject durationPayPanel;
    public GameObject stadiumUpgradePanel;
    /// <summary>
    /// Holds the "from level X to level Y" line built in ShowUpgradeDialog; the GoldMine, Stadium
    /// and HeroesQuarry cases copy this same text into contentUpgrade1.
    /// </summary>
    public Text SubTitle;    
    public Image upgradeIamge;

    public GameObject durationPanel;
    public Text durationTitleText;
    public Text durationContentText;
    
    public GameObject bar1;
    public GameObject bar2;
    public GameObject bar3;

    /// <summary>
    /// Each upgrade bar stacks two sliders with the same maxValue: the Base slider holds the
    /// next-level value and the Top slider the current-level value, so the part of Base that shows
    /// past Top is the gain from upgrading.
    /// </summary>
    public Slider sliderUpgradeBase1;
    public Slider sliderUpgradeBase2;
    public Slider sliderUpgradeBase3;
    public Slider sliderUpgradeTop1;
    public Slider sliderUpgradeTop2;
    public Slider sliderUpgradeTop3;

    public Text headerUpgrade1;
    public Text contentUpgrade1;
    public Text headerUpgrade2;
    public Text contentUpgrade2;
    public Text headerUpgrade3;
    public Text contentUpgrade3;

    /// <summary>
    /// Localization key for the extra note shown only in the HeroesQuarry case of
    /// ShowUpgradeDialog.
    /// </summary>
    public static readonly string ADDITIONAL_TEXT_HEROES_QUARRY = "080.text.heros.quarry.update";
    public GameObject AdditionalTextContainer;
    public Text AdditionalText;

    public Button payUpgradeButton;
    public Text payUpgradeQuantity;
    public Image upgradeWorkerIcon;
    public Image upgradeGoldIcon;
    public Image upgradeManaIcon;
    public Image upgradeTrainingIcon;
    public Image upgradeStadiumIcon;
    public Image upgradeStateIcon;

    [Header("BuyWorker Panel")]
    [Space(5)]
    public GameObject buyWorkPanel;

    [Header("Icon and Text Panel")]
    public IconAndTextPanel IconAndText;

    /// <summary>
    /// Localization key for the storage-capacity header used by the GoldMine, ManaExtractor and
    /// Stadium upgrade bars.
    /// </summary>
    public static readonly string STORAGE_CAPACITY = "024.text.mana.extractor.capacity";

    /// <summary>
    /// Keys are dialogId.ToString() + buildingType.ToString(); for example Dialog_024 with GoldMine
    /// gives "Dialog_024GoldMine", and dialogs that belong to no building use BuildingType.Unknown.
    /// </summary>
    public Dictionary<string, ModalPanelDetails> listOfDialogs;

    /// <summary>
    /// Created inline, so the null checks before each Invoke always pass unless other code sets
    /// these fields to null.
    /// </summary>
    public DialogEvent OnSimpleDialogShown = new DialogEvent();
    public DialogEvent OnDialogShown = new DialogEvent();
    public UnityEvent OnInfoDialogShown = new UnityEvent();
    public UnityEvent OnUpgradeDialogShown = new UnityEvent();
    public UnityEvent OnDialogClosed = new UnityEvent();

    /// <summary>
    /// These id fields are serialized, so values saved in the inspector replace the initializers
    /// written here; ShowCostDialog and ExchangeForShieldsDialog pass them to localization as keys.
    /// </summary>
    [Header("902 Dialog Ids")]
    [Space(5)]
    public string title902Id = "902.text.title";
    public string need902Id = "902.text.you.need";
    public string buy902Id = "902.text.want.to.buy";

    [Space(5)]
    [Header("027 Dialog Ids")]
    public string title027Id = "902.text.title";
    public string buy027Id = "902.text.want.to.buy";
    
    [Space(5)]
    [Header("029 Dialog Ids")]
    public string title029Id = "902.text.title";
    public string buy029Id = "902.text.want.to.buy";

    [Space(5)]
    [Header("046 Dialog Ids")]
    public string title046Id = "046.text.title";
    public string buy046Id = "902.text.want.to.buy";

    [Header("038 Dialog Ids")]
    [Space(5)]
    public string title38Id = "038.text.title";
    public string upgrade038Header = "038.upgrade.subtitle";
    public string production038Cap = "038.production";
    public string mana038Cap = "038.mana.capacity";
    public string gold038Cap = "038.gold.capacity";
    public string training038Cap = "038.training.capacity";

    [Space(5)]
    [Header("070 Dialog Ids")]
    public string title070Id = "070.text.title";
    public string buy070Id = "070.text.want.to.buy";

    /// <summary>
    /// Creates the registry; RegisterDialog and every lookup would throw a NullReferenceException
    /// if called before this runs.
    /// </summary>
    public void Awake()
    {
        listOfDialogs = new Dictionary<string, ModalPanelDetails>();
    }

    /// <summary>
    /// Dictionary lookup by the joined key; an unregistered pair throws KeyNotFoundException. This
    /// overload raises no OnDialogShown event, unlike the single-argument one.
    /// </summary>
    public void ShowDialogId(Dialogs.DialogId dialogId, BuildingType btype)
    {
        ShowDialog(listOfDialogs[dialogId.ToString() + btype.ToString()]);
    }


    /// <summary>
    /// Looks up the building-independent entry (the Unknown suffix), shows it, and only then raises
    /// OnDialogShown, so listeners see the panel already filled.
    /// </summary>
    public void ShowDialogId(Dialogs.DialogId dialogId)
    {
        ShowDialog(listOfDialogs[dialogId.ToString() + BuildingType.Unknown.ToString()]);

        if (OnDialogShown != null)
        {
            OnDialogShown.Invoke(dialogId);
        }
    }


    #region GENERAL
    /// <summary>
    /// Resets the shared panel before every dialog: it activates the modal root and the buttons
    /// panel, then hides every optional child, so each Show method only has to turn on what it
    /// uses. It does not touch bar1–bar3, the upgrade headers, the upgrade sliders or titleText, so
    /// code that uses those sets them itself.
    /// </summary>
    public void hideAll()
    {
        // The modal root is switched on here rather than in each Show method, which is why calling
        // any Show method is enough to open the dialog.
        modalPanelObject.SetActive(true);

        buttonsPanel.SetActive(true);

        closeButton.SetActive(false);
        infoPanel.SetActive(false);
        icon1.gameObject.SetActive(false);
        infoTrainingIcon.gameObject.SetActive(false);
        slider1.gameObject.SetActive(false);
        slider1TitleText.gameObject.SetActive(false);
        icon2.gameObject.SetActive(false);
        slider2.gameObject.SetActive(false);
        slider2TitleText.gameObject.SetActive(false);
        icon3.gameObject.SetActive(false);
        slider3.gameObject.SetActive(false);
        slider3TitleText.gameObject.SetActive(false);
        button1.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);
        button3.gameObject.SetActive(false);
        infoSprite.gameObject.SetActive(false);
        centeredTextPanel.gameObject.SetActive(false);

        costPanel.SetActive(false);

        paymentPanel.SetActive(false);
        paymentButton.gameObject.SetActive(false);
        goldIcon.gameObject.SetActive(false);
        manaIcon.gameObject.SetActive(false);
        upgradeStadiumIcon.gameObject.SetActive(false);
        infoStadiumIcon.gameObject.SetActive(false);
        resourceObject.SetActive(false);
        needText.gameObject.SetActive(false);
        buyText.gameObject.SetActive(false);

        upgradePanel.SetActive(false);
        upgradeTrainingIcon.gameObject.SetActive(false);
        buyWorkPanel.SetActive(false);
        upgradeStateIcon.gameObject.SetActive(false);
        upgradeTrainingIcon.gameObject.SetActive(false);
        durationPayPanel.SetActive(false);
        stadiumUpgradePanel.SetActive(false);
        AdditionalTextContainer.SetActive(false);
        IconAndText.gameObject.SetActive(false);


    }
    #endregion

    #region SIMPLE_DIALOG
    /// <summary>
    /// Shows a one-button dialog with localized title, body and button text. Clicking the button
    /// runs AcceptAction and then ClosePanel; the close button runs ClosePanel and then DenyAction.
    /// DenyAction must not be null, because the lambda calls Invoke on it without a check.
    /// </summary>
    public void ShowSimpleDialog(string title, string content, string buttonText, UnityAction AcceptAction, UnityAction DenyAction, Dialogs.DialogId dialogID = Dialogs.DialogId.Unknown)
    {
        hideAll();

        // title, content and buttonText are localization keys here, not display text.
        titleText.text = Configuration.Instance.Localization.GetText(title);

        closeButton.SetActive(true);
        // RemoveAllListeners clears only listeners added from script, so the wiring left by the
        // previous dialog on this shared button is dropped before new listeners are attached.
        closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        closeButton.GetComponent<Button>().onClick.AddListener(() => { DenyAction.Invoke(); });

        CenteredText.text = Configuration.Instance.Localization.GetText(content);
        centeredTextPanel.SetActive(true);

        button1.onClick.RemoveAllListeners();
        // UnityEvent calls listeners in the order they were added, so AcceptAction runs before
        // ClosePanel; if AcceptAction opens another dialog through this manager, the ClosePanel
        // that follows deactivates the modal root again.
        button1.onClick.AddListener(AcceptAction);
        button1.onClick.AddListener(ClosePanel);
        button1Text.text = Configuration.Instance.Localization.GetText(buttonText);
        button1.GetComponent<Image>().sprite = acceptSprite;
        button1.gameObject.SetActive(true);

        // Dialogs opened with the default Unknown id raise no OnSimpleDialogShown event.
        if (dialogID != Dialogs.DialogId.Unknown)
        {
            if (OnSimpleDialogShown != null)
            {
                OnSimpleDialogShown.Invoke(dialogID);
            }
        }
    }

    /// <summary>
    /// Same layout as ShowSimpleDialog plus a second, decline-styled button. Both the cancel button
    /// and the close button call CancelAction, so listeners should expect it from either control.
    /// CancelAction must not be null, since the close button's lambda invokes it directly.
    /// </summary>
    public void ShowConditionalDialog(string title, string content, string acceptButtonText, string cancelButtonText
        , UnityAction AcceptAction, UnityAction CancelAction, Dialogs.DialogId dialogID = Dialogs.DialogId.Unknown)
    {
        hideAll();

        titleText.text = Configuration.Instance.Localization.GetText(title);

        closeButton.SetActive(true);
        closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        closeButton.GetComponent<Button>().onClick.AddListener(() => { CancelAction.Invoke(); });

        CenteredText.text = Configuration.Instance.Localization.GetText(content);
        centeredTextPanel.SetActive(true);

        button1.onClick.RemoveAllListeners();
        button1.onClick.AddListener(AcceptAction);
        button1.onClick.AddListener(ClosePanel);
        button1Text.text = Configuration.Instance.Localization.GetText(acceptButtonText);
        button1.GetComponent<Image>().sprite = acceptSprite;
        button1.gameObject.SetActive(true);

        button2.onClick.RemoveAllListeners();
        // As with button1, the caller's action runs before ClosePanel on this button.
        button2.onClick.AddListener(CancelAction);
        button2.onClick.AddListener(ClosePanel);
        button2Text.text = Configuration.Instance.Localization.GetText(cancelButtonText);
        button2.GetComponent<Image>().sprite = declineSprite;
        button2.gameObject.SetActive(true);

        if (dialogID != Dialogs.DialogId.Unknown)
        {
            if (OnSimpleDialogShown != null)
            {
                OnSimpleDialogShown.Invoke(dialogID);
            }
        }
    }
    #endregion

    #region DIALOG
    /// <summary>
    /// Renders a registered ModalPanelDetails. Every section is optional: a null slider or button
    /// entry leaves that widget hidden from hideAll. This method raises no shown event itself;
    /// ShowDialogId and ShowInfoDialog raise their own after calling it.
    /// </summary>
    public void ShowDialog(ModalPanelDetails details)
    {
        // Starts the iTweenExtensions.ScaleFrom animation on the panel's first child with a 0.1
        // scale vector before hideAll activates the modal root, so the child's transform must
        // exist even while the root is inactive.
        iTweenExtensions.ScaleFrom(modalPanelObject.transform.GetChild(0).gameObject, Vector3.one * 0.1f, 0.5f, 0);

        hideAll();


        // Unlike the simple dialogs, text from ModalPanelDetails is assigned as given, with no
        // localization lookup here.
        titleText.text = details.titleText;

        // When showCloseButton is false the close button stays hidden by hideAll; its listeners
        // from an earlier dialog remain attached but cannot be clicked.
        if (details.showCloseButton)
        {
            closeButton.SetActive(true);
            closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        }
        if (details.showTrainingIcon)
            infoTrainingIcon.gameObject.SetActive(true);
        if (details.showStadiumIcon)
            infoStadiumIcon.gameObject.SetActive(true);

        // infoText must not be null, since Length is read without a null check; an empty string
        // skips both the centered text and infoSprite.
        if (details.infoText.Length > 0)
        {
            CenteredText.text = details.infoText;
            infoSprite.gameObject.SetActive(true);
            centeredTextPanel.SetActive(true);
        }

        // Any one of the three slider entries is enough to show infoPanel; each entry reveals its
        // own slider and title, and its icon only when showIcon is set.
        if (details.slider1Details != null)
        {
            infoPanel.SetActive(true);
            if (details.slider1Details.showIcon)
                icon1.gameObject.SetActive(true);
            slider1TitleText.text = details.slider1Details.sliderText;
            slider1ContentText.text = details.slider1Details.sliderContentText;
            slider1.gameObject.SetActive(true);
            slider1TitleText.gameObject.SetActive(true);
        }

        if (details.slider2Details != null)
        {
            infoPanel.SetActive(true);
            if (details.slider2Details.showIcon)
                icon2.gameObject.SetActive(true);
            slider2TitleText.text = details.slider2Details.sliderText;
            slider2ContentText.text = details.slider2Details.sliderContentText;
            slider2.gameObject.SetActive(true);
            slider2TitleText.gameObject.SetActive(true);
        }
        if (details.slider3Details != null)
        {
            infoPanel.SetActive(true);
            if (details.slider3Details.showIcon)
                icon3.gameObject.SetActive(true);
            slider3TitleText.text = details.slider3Details.sliderText;
            slider3ContentText.text = details.slider3Details.sliderContentText;
            slider3.gameObject.SetActive(true);
            slider3TitleText.gameObject.SetActive(true);
        }

        // Each configured button runs its own action first and ClosePanel second, so every button
        // both acts and closes the dialog.
        if (details.button1Details != null)
        {
            button1.onClick.RemoveAllListeners();
            button1.onClick.AddListener(details.button1Details.action);
            button1.onClick.AddListener(ClosePanel);
            button1Text.text = details.button1Details.buttonTextTitle;
            button1.GetComponent<Image>().sprite = details.button1Details.buttonBackground;
            button1.gameObject.SetActive(true);

        }
        if (details.button2Details != null)
        {
            button2.onClick.RemoveAllListeners();
            button2.onClick.AddListener(details.button2Details.action);
            button2.onClick.AddListener(ClosePanel);
            button2Text.text = details.button2Details.buttonTextTitle;
            button2.GetComponent<Image>().sprite = details.button2Details.buttonBackground;
            button2.gameObject.SetActive(true);

        }
        if (details.button3Details != null)
        {
            button3.onClick.RemoveAllListeners();
            button3.onClick.AddListener(details.button3Details.action);
            button3.onClick.AddListener(ClosePanel);
            button3Text.text = details.button3Details.buttonTextTitle;
            button3.GetComponent<Image>().sprite = details.button3Details.buttonBackground;
            button3.gameObject.SetActive(true);

        }

    }
    #endregion

    #region INFO_DIALOG
    /// <summary>
    /// Info dialogs are registered under Dialog_024 joined with the building type; a building with
    /// no registered info entry throws KeyNotFoundException before OnInfoDialogShown fires.
    /// </summary>
    public void ShowInfoDialog(BuildingType bType)
    {
        ShowDialog(listOfDialogs[Dialogs.DialogId.Dialog_024.ToString()+bType.ToString()]);

        if (OnInfoDialogShown != null)
        {
            OnInfoDialogShown.Invoke();
        }
    }
    #endregion

    #region UPGRADE_DIALOG
    /// <summary>
    /// Builds the upgrade preview from the building's level tables. Building.Level is zero-based
    /// and indexes LevelProperties directly: [Level] is the current level and [Level + 1] the next
    /// one, so the method requires Level + 1 to be less than LevelProperties.Count and cannot be
    /// opened for a building already at its last level. Only the pay button and the close button
    /// are wired; the pay button closes the panel and then runs accept.
    /// </summary>
    public void ShowUpgradeDialog(BuildingController bController, UnityAction accept, UnityAction deny)
    {
       
        hideAll();

        // The upgrade layout has its own pay button, so the generic buttons panel that hideAll
        // just activated is hidden again.
        buttonsPanel.SetActive(false);

        // The title comes from SubMenuController.Instance.selectedBuildingName, so the submenu
        // must have its building selected before this is called.
        titleText.text = SubMenuController.Instance.selectedBuildingName;

        closeButton.SetActive(true);
        closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        closeButton.GetComponent<Button>().onClick.AddListener(() => { deny.Invoke(); });

        // ClosePanel is added before accept, so accept runs with the modal root already
        // deactivated.
        payUpgradeButton.onClick.RemoveAllListeners();
        payUpgradeButton.onClick.AddListener(ClosePanel);
        payUpgradeButton.onClick.AddListener(() => { accept.Invoke(); });

        upgradePanel.SetActive(true);

        // The preview image is the sprite of the next level, asked for with Level + 1.
        Sprite nextLevelSprite = SubMenuController.Instance.GetBuildingSprite(bController, bController.Building.Level + 1);
        upgradeIamge.sprite = nextLevelSprite;

        durationTitleText.text = Configuration.Instance.Localization.GetText("upgrade.building.time.upgrade");

        string verbiageText = Configuration.Instance.Localization.GetText("upgrade.building.from.level.to.level");
        // The localized text must contain at least one '%', or Split returns a single piece and
        // index 1 throws. Levels are shown one-based: with Level 2 the text becomes "<piece0> 3
        // <piece1> 4".
        SubTitle.text = verbiageText.Split('%')[0] + " " + (bController.Building.Level + 1) + " " + verbiageText.Split('%')[1] + " " + (bController.Building.Level + 2);

        // The cost and construction time shown are those of the next level.
        Upgrade nextLevelData = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level + 1];
        payUpgradeQuantity.text = nextLevelData.Cost.ToString();

        durationContentText.text = TimeUtils.GetVerboseTime(nextLevelData.ConstructionTime);

        durationPayPanel.SetActive(true);

		// Building types without a case here show only the shared part above: title, image,
		// subtitle, cost and duration.
		switch (bController.Building.Type)
		{
		case BuildingType.GoldMine:
			{
				//bar1
				bar1.SetActive(true);
                headerUpgrade1.text = Configuration.Instance.Localization.GetText("000.text.production.rate");
                BuildingConfiguration gbuildConfig = Configuration.Instance.Buildings.GetConfiguration(BuildingType.GoldMine);
				List<Upgrade> bsconfig = gbuildConfig.LevelProperties;
                headerUpgrade1.gameObject.SetActive(true);

				string verbiageText2 = Configuration.Instance.Localization.GetText("upgrade.building.from.level.to.level");
				contentUpgrade1.text = SubTitle.text;
				contentUpgrade1.gameObject.SetActive(true);

				// The last entry of LevelProperties (Count - 1) supplies the slider maximum, so
				// the bar is scaled against the highest level. The 'as' cast gives null for an
				// entry that is not a ResourceGeneratorUpgrade, and the next line would then
				// throw, so every GoldMine level entry must be of that type.
				var resourceGen1I = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bsconfig.Count - 1] as ResourceGeneratorUpgrade;
				float valI = resourceGen1I.GetProduction(resourceGen1I.GetAvailableResourcesProduction()[0]);
				// Production is multiplied by 3600 and rounded to get a per-hour figure, e.g. 0.5
				// becomes 1800.
				int resultI = Mathf.RoundToInt(valI * 60 * 60);

				sliderUpgradeBase1.maxValue = resultI;
				sliderUpgradeTop1.maxValue = resultI;

                upgradeStateIcon.gameObject.SetActive(true);

                // Current-level production feeds the Top slider; the next level, below, feeds the
                // Base slider.
                var resourceGen1P = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level] as ResourceGeneratorUpgrade;
				float valP = resourceGen1P.GetProduction(resourceGen1P.GetAvailableResourcesProduction()[0]);
				int resultP = Mathf.RoundToInt(valP * 60 * 60);
				sliderUpgradeTop1.value = resultP;

				var resourceGen1 = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level + 1] as ResourceGeneratorUpgrade;
				float val = resourceGen1.GetProduction(resourceGen1.GetAvailableResourcesProduction()[0]);
				int result = Mathf.RoundToInt(val * 60 * 60);
				sliderUpgradeBase1.value = result;


				// Shown as current plus gain per hour; e.g. 1800 now and 2400 next gives "1800 +
				// 600 H".
				contentUpgrade1.text = resultP + " + " + (result - resultP) + " H";

				sliderUpgradeBase1.gameObject.SetActive(true);
				sliderUpgradeTop1.gameObject.SetActive(true);

				//bar3
				bar2.SetActive(false);
				bar3.SetActive(true);
				// Gold storage uses the same pattern on bar3: maximum from the last level, Top
				// from the current level, Base from the next.
				int maxCapG = resourceGen1I.GetStoreCap(Resource.Gold);
				sliderUpgradeBase3.maxValue = maxCapG;
				sliderUpgradeTop3.maxValue = maxCapG;


				int itemCap = resourceGen1P.GetStoreCap(Resource.Gold);
				sliderUpgradeTop3.value = itemCap;
				int nextItemCap = resourceGen1.GetStoreCap(Resource.Gold);
				sliderUpgradeBase3.value = nextItemCap;
				// E.g. a current cap of 500 and a next cap of 800 reads "500 + 300".
				contentUpgrade3.text = itemCap + " + " + (nextItemCap - itemCap);



				sliderUpgradeBase3.gameObject.SetActive(true);
				sliderUpgradeTop3.gameObject.SetActive(true);

				//header3
                headerUpgrade3.text = Configuration.Instance.Localization.GetText(STORAGE_CAPACITY);
                headerUpgrade3.gameObject.SetActive(true);
			}
			break;
			case BuildingType.ManaExtractor:
			{
				//bar1
				bar1.SetActive(true);
				headerUpgrade1.text = Configuration.Instance.Localization.GetText("000.text.production.rate");
				headerUpgrade1.gameObject.SetActive(true);
                BuildingConfiguration mbuildConfig = Configuration.Instance.Buildings.GetConfiguration(BuildingType.ManaExtractor);
                List<Upgrade> bsconfigM = mbuildConfig.LevelProperties;
                    


				// Same production calculation as GoldMine, but the mana storage capacity goes on
				// bar2 while bar3 is hidden.
				var resourceGen1I = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bsconfigM.Count - 1] as ResourceGeneratorUpgrade;
				float valI = resourceGen1I.GetProduction(resourceGen1I.GetAvailableResourcesProduction()[0]);
				int resultI = Mathf.RoundToInt(valI * 60 * 60);
				sliderUpgradeBase1.maxValue = resultI;
				sliderUpgradeTop1.maxValue = resultI;

				var resourceGen1P = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level] as ResourceGeneratorUpgrade;
				float valP = resourceGen1P.GetProduction(resourceGen1P.GetAvailableResourcesProduction()[0]);
				int resultP = Mathf.RoundToInt(valP * 60 * 60);
				sliderUpgradeTop1.value = resultP;

				var resourceGen1 = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level + 1] as ResourceGeneratorUpgrade;
				float val = resourceGen1.GetProduction(resourceGen1.GetAvailableResourcesProduction()[0]);
				int result = Mathf.RoundToInt(val * 60 * 60);
				sliderUpgradeBase1.value = result;
				

				contentUpgrade1.text = resultP + " + " + (result - resultP) + " H";

				sliderUpgradeBase1.gameObject.SetActive(true);
				sliderUpgradeTop1.gameObject.SetActive(true);

				//bar2
				bar2.SetActive(true);
                    upgradeStateIcon.gameObject.SetActive(true);
				// The maximum again comes from the last level entry, so both mana sliders share
				// one scale.
				int maxCapM = resourceGen1I.GetStoreCap(Resource.Mana);
				sliderUpgradeBase2.maxValue = maxCapM;
				sliderUpgradeTop2.maxValue = maxCapM;

                int itemCapM = resourceGen1P.GetStoreCap(Resource.Mana);
				sliderUpgradeTop2.value = itemCapM;
				int nextItemCapM = resourceGen1.GetStoreCap(Resource.Mana);
				sliderUpgradeBase2.value = nextItemCapM;

				contentUpgrade2.text = itemCapM + " + " + (nextItemCapM - itemCapM);
                    
				sliderUpgradeBase2.gameObject.SetActive(true);
				sliderUpgradeTop2.gameObject.SetActive(true);

				//header2
				headerUpgrade2.text = Configuration.Instance.Localization.GetText(STORAGE_CAPACITY);
				headerUpgrade2.gameObject.SetActive(true);

				bar3.SetActive(false);
			}
			break;

			// The training bar has a fixed maximum of 4, and its values are one-based level
			// numbers rather than table data, so no LevelProperties entry beyond the shared part
			// above is read.
			case BuildingType.TrainCircus:
			{
                    upgradeTrainingIcon.gameObject.SetActive(true);
				//bar1
				bar1.SetActive(true);

				bar2.SetActive(false);
				bar3.SetActive(false);
				upgradeManaIcon.gameObject.SetActive(false);
				upgradeGoldIcon.gameObject.SetActive(false);

				//header1
                headerUpgrade1.text = Configuration.Instance.Localization.GetText(training038Cap);
				headerUpgrade1.gameObject.SetActive(true);

                upgradeTrainingIcon.gameObject.SetActive(true);
				// With Level 1 this reads "2 + 1", and the sliders show 2 on Top and 3 on Base.
				contentUpgrade1.text =(bController.Building.Level + 1)+" + 1";

				sliderUpgradeBase1.gameObject.SetActive(true);
				sliderUpgradeTop1.gameObject.SetActive(true);

				// Unity's Slider clamps value into [minValue, maxValue], so with this fixed
				// maximum of 4 a Base of Level + 2 above 4 is drawn as 4.
				sliderUpgradeBase1.maxValue = 4;
				sliderUpgradeTop1.maxValue = 4;
				sliderUpgradeBase1.value = bController.Building.Level + 2;
				sliderUpgradeTop1.value = bController.Building.Level + 1;
			}
			break;
			// Stadium uses all three bars: level on bar1, mana storage on bar2 and gold storage on
			// bar3, plus a panel that counts other building types whose cap grows at the next
			// level.
			case BuildingType.Stadium:
			{
				bar1.SetActive(true);
				bar2.SetActive(true);
				bar3.SetActive(true);

				//header1
				headerUpgrade1.text = Configuration.Instance.Localization.GetText("000.text.level");
				headerUpgrade1.gameObject.SetActive(true);

				//header2
				headerUpgrade2.text = Configuration.Instance.Localization.GetText(STORAGE_CAPACITY);
				headerUpgrade3.text = Configuration.Instance.Localization.GetText(STORAGE_CAPACITY);

                BuildingConfiguration bconfigS = Configuration.Instance.Buildings.GetConfiguration(BuildingType.Stadium);
				List<Upgrade> bsconfigS = bconfigS.LevelProperties;
				// The level bar's maximum is the number of level entries, matching the one-based
				// Level + 2 shown on Base.
				sliderUpgradeBase1.maxValue = bsconfigS.Count;
				sliderUpgradeTop1.maxValue = bsconfigS.Count;

				sliderUpgradeBase1.value = bController.Building.Level + 2;
				sliderUpgradeTop1.value = bController.Building.Level + 1;

				sliderUpgradeBase1.gameObject.SetActive(true);
				sliderUpgradeTop1.gameObject.SetActive(true);

				upgradeStadiumIcon.gameObject.SetActive(true);

				contentUpgrade1.text = SubTitle.text;
				contentUpgrade1.gameObject.SetActive(true);

				Upgrade bmaxSconfig = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bsconfigS.Count - 1];

				Upgrade bNextLevelConfig = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level + 1];

				// Both storage bars are scaled against the last level's caps.
				sliderUpgradeBase2.maxValue = bmaxSconfig.GetStoreCap(Resource.Mana);
				sliderUpgradeTop2.maxValue = bmaxSconfig.GetStoreCap(Resource.Mana);

				sliderUpgradeBase2.value = bNextLevelConfig.GetStoreCap(Resource.Mana);

				sliderUpgradeTop2.gameObject.SetActive(true);
				sliderUpgradeBase2.gameObject.SetActive(true);

				upgradeManaIcon.gameObject.SetActive(true);

				sliderUpgradeBase3.maxValue = bmaxSconfig.GetStoreCap(Resource.Gold);
				sliderUpgradeTop3.maxValue = bmaxSconfig.GetStoreCap(Resource.Gold);

				sliderUpgradeBase3.value = bNextLevelConfig.GetStoreCap(Resource.Gold);

				sliderUpgradeTop3.gameObject.SetActive(true);
				sliderUpgradeBase3.gameObject.SetActive(true);

				upgradeGoldIcon.gameObject.SetActive(true);

				Upgrade bcurrentLevelConfig;
				// A Level of -1 has no current-level entry, so both Top sliders start at 0 and the
				// whole next-level cap shows as gain.
				if (bController.Building.Level > -1)
				{
					bcurrentLevelConfig = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level];
					sliderUpgradeTop3.value = bcurrentLevelConfig.GetStoreCap(Resource.Gold);
					sliderUpgradeTop2.value = bcurrentLevelConfig.GetStoreCap(Resource.Mana);
				}
				else
				{
					bcurrentLevelConfig = null;
					sliderUpgradeTop3.value = 0;
					sliderUpgradeTop2.value = 0;
				}

				// These texts read back the slider values, which Unity has already clamped to the
				// slider range, and print them as floats; e.g. 0 and 400 give "0 + 400".
				contentUpgrade2.text = sliderUpgradeTop2.value + " + " + (sliderUpgradeBase2.value - sliderUpgradeTop2.value);
				contentUpgrade2.gameObject.SetActive(true);

				contentUpgrade3.text = sliderUpgradeTop3.value + " + " + (sliderUpgradeBase3.value - sliderUpgradeTop3.value);
				contentUpgrade3.gameObject.SetActive(true);

				// Stadium New Buildings
				UpgradeNewBuildings upgNewBuild = stadiumUpgradePanel.GetComponent<UpgradeNewBuildings>();
				upgNewBuild.SubTitle.text = Configuration.Instance.Localization.GetText("000.text.unlock.buildings");

				// GetMaxCap is called with the stadium's Level and Level + 1, and a positive
				// difference is shown as "+N" for that building type; e.g. caps of 2 and 3 give
				// "+1".
				int prevCapM = Configuration.Instance.Buildings.GetConfiguration(BuildingType.ManaExtractor).GetMaxCap(bController.Building.Level);
				int nextCapM = Configuration.Instance.Buildings.GetConfiguration(BuildingType.ManaExtractor).GetMaxCap(bController.Building.Level+1);

				if (nextCapM > prevCapM)
				{
					upgNewBuild.manaB.SetActive(true);
					upgNewBuild.manaBQuantity.text = "+" + (nextCapM - prevCapM);
				}
				else
				{
					upgNewBuild.manaB.SetActive(false);
				}

				int prevCapG = Configuration.Instance.Buildings.GetConfiguration(BuildingType.GoldMine).GetMaxCap(bController.Building.Level);
				int nextCapG = Configuration.Instance.Buildings.GetConfiguration(BuildingType.GoldMine).GetMaxCap(bController.Building.Level+1);

				if (nextCapG > prevCapG)
				{
					upgNewBuild.goldB.SetActive(true);
					upgNewBuild.goldBQuantity.text = "+" + (nextCapG - prevCapG);
				}
				else
				{
					upgNewBuild.goldB.SetActive(false);
				}

				int prevCapT = Configuration.Instance.Buildings.GetConfiguration(BuildingType.TrainCircus).GetMaxCap(bController.Building.Level);
				int nextCapT = Configuration.Instance.Buildings.GetConfiguration(BuildingType.TrainCircus).GetMaxCap(bController.Building.Level+1);

				if (nextCapT > prevCapT)
				{
					upgNewBuild.trainingB.SetActive(true);
					upgNewBuild.trainingQuantity.text = "+" + (nextCapT - prevCapT);
				}
				else
				{
					upgNewBuild.trainingB.SetActive(false);
				}

				// hideAll hid stadiumUpgradePanel, so the unlock panel appears only if at least
				// one of the three building types gains capacity.
				if (upgNewBuild.trainingB.activeSelf || upgNewBuild.goldB.activeSelf || upgNewBuild.manaB.activeSelf)
				{
					stadiumUpgradePanel.SetActive(true);
				}
			}
			break;
			// The level bar reuses the Stadium scaling (maximum = LevelProperties.Count, Base =
			// Level + 2, Top = Level + 1), and its content text is filled but left hidden.
			case BuildingType.HeroesQuarry:
			{
				headerUpgrade1.text = Configuration.Instance.Localization.GetText("000.text.level");
				headerUpgrade1.gameObject.SetActive(true);
				contentUpgrade1.text = SubTitle.text;
				contentUpgrade1.gameObject.SetActive(false);

                upgradeStateIcon.gameObject.SetActive(true);
				//bar1
				bar1.SetActive(true);
				bar2.SetActive(false);
				bar3.SetActive(false);

				BuildingConfiguration hbconfigS = Configuration.Instance.Buildings.GetConfiguration(BuildingType.HeroesQuarry);
				List<Upgrade> hbsconfigS = hbconfigS.LevelProperties;
				sliderUpgradeBase1.maxValue = hbsconfigS.Count;
				sliderUpgradeTop1.maxValue = hbsconfigS.Count;

				// For Level 0 this draws Top at 1 and Base at 2 on a scale of
				// LevelProperties.Count.
				sliderUpgradeBase1.value = bController.Building.Level + 2; 
				sliderUpgradeTop1.value = bController.Building.Level + 1;


				AdditionalTextContainer.SetActive(true);

                AdditionalText.text = Configuration.Instance.Localization.GetText(ADDITIONAL_TEXT_HEROES_QUARRY);

				// Reads the same [Level + 1] entry as the shared part above, so this assigns the
				// same duration text again.
				Upgrade heroNextLevelData = Configuration.Instance.Buildings.GetConfiguration(bController.Building.Type).LevelProperties[bController.Building.Level+1];
				durationContentText.text = TimeUtils.GetVerboseTime(heroNextLevelData.ConstructionTime );
			}
			break;
		}

        if (OnUpgradeDialogShown != null)
        {
            OnUpgradeDialogShown.Invoke();
        }
    }
    #endregion

    #region COST_DIALOG       
    /// <summary>
    /// Maps a dialog id to its pair of localization keys from the id fields. Dialog_027, Dialog_029
    /// and Dialog_046 open the generic cost dialog with its default Shields resource; Dialog_070
    /// opens the buy-worker variant.
    /// </summary>
    public void ShowCostDialog(Dialogs.DialogId dialogId, int cost, UnityAction acceptAction, UnityAction declineAction)
    {
        string title = string.Empty;
        string content = string.Empty;
        switch (dialogId)
        {
            case Dialogs.DialogId.Dialog_027:
                title = title027Id;
                content = buy027Id;
                ShowCostDialog(title, content, cost, acceptAction, declineAction);
                break;
            case Dialogs.DialogId.Dialog_029:
                title = title029Id;
                content = buy029Id;
                ShowCostDialog(title, content, cost, acceptAction, declineAction);
                break;
            case Dialogs.DialogId.Dialog_046:
                title = title046Id;
                content = buy046Id;
                ShowCostDialog(title, content, cost, acceptAction, declineAction);
                break;
            case Dialogs.DialogId.Dialog_070:
                title = title070Id;
                content = buy070Id;
                ShowCostBuyWorkerDialog(title, content, cost, acceptAction, declineAction);
                break;
            // Any other id only logs a warning; the panel is not opened and neither action is
            // called.
            default:
                Debug.LogWarning("This dialog id is not a cost dialog");
                break;
        }
    }
   
    /// <summary>
    /// Same as the generic cost dialog except that it also shows buyWorkPanel and always uses the
    /// Shields sprite. ClosePanel runs before acceptAction or declineAction, so either action may
    /// open a follow-up dialog that stays visible.
    /// </summary>
    public void ShowCostBuyWorkerDialog(string titleId, string contentId, int cost, UnityAction acceptAction, UnityAction declineAction)
    {
        hideAll();

        titleText.text = Configuration.Instance.Localization.GetText(titleId);

  
        buyText.text = Configuration.Instance.Localization.GetText(contentId);
        buyText.gameObject.SetActive(true);
      	
        paymentText.text = cost.ToString();
        buyWorkPanel.SetActive(true);

        closeButton.SetActive(true);
        closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        closeButton.GetComponent<Button>().onClick.AddListener(declineAction);

        paymentButton.onClick.RemoveAllListeners();
        paymentButton.onClick.AddListener(ClosePanel);
        paymentButton.onClick.AddListener(acceptAction);

        paymentButton.gameObject.SetActive(true);
        // GetResourceSprite returns null when ResourceVisuals has no Shields entry; a null
        // overrideSprite makes the Image fall back to its own sprite.
        paymentButtonResourceImage.overrideSprite = GetResourceSprite(Resource.Shields);
        paymentPanel.SetActive(true);
    }
    /// <summary>
    /// titleId and contentId are localization keys. resource only chooses the icon on the payment
    /// button and defaults to Shields.
    /// </summary>
    public void ShowCostDialog(string titleId, string contentId, int cost, UnityAction acceptAction, UnityAction declineAction, Resource resource = Resource.Shields)
    {
        hideAll();

        titleText.text = Configuration.Instance.Localization.GetText(titleId);

    
        buyText.text = Configuration.Instance.Localization.GetText(contentId);
        buyText.gameObject.SetActive(true);
        
        paymentText.text = cost.ToString();

        closeButton.SetActive(true);
        closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        closeButton.GetComponent<Button>().onClick.AddListener(declineAction);

        paymentButton.onClick.RemoveAllListeners();
        paymentButton.onClick.AddListener(ClosePanel);
        paymentButton.onClick.AddListener(acceptAction);

        paymentButton.gameObject.SetActive(true);
        // cost appears as plain text only; no check is made here that the player can afford it.
        paymentButtonResourceImage.overrideSprite = GetResourceSprite(resource);
        paymentPanel.SetActive(true);
    }
    #endregion

    #region ICON_AND_TEXT_DIALOG
    /// <summary>
    /// title and text are shown as given, with no localization. The button text keys come from
    /// Localisation.ACCEPT and Localisation.CANCEL.
    /// </summary>
    public void ShowIconAndTextDialog(string title, Sprite icon, string text, UnityAction acceptAction = null, UnityAction declineAction = null)
    {
        hideAll();

        titleText.text = title;
        IconAndText.Setup(icon, text);

        // A null acceptAction leaves button1 hidden; with both actions null the dialog has no
        // buttons and can only be left through the close button.
        if (acceptAction != null)
        {
            button1.onClick.RemoveAllListeners();
            button1.onClick.AddListener(acceptAction);
            button1.onClick.AddListener(ClosePanel);
            button1Text.text = Configuration.Instance.Localization.GetText(Localisation.ACCEPT);
            button1.GetComponent<Image>().sprite = acceptSprite;
            button1.gameObject.SetActive(true);
        }

        if (declineAction != null)
        {
            button2.onClick.RemoveAllListeners();
            button2.onClick.AddListener(declineAction);
            button2.onClick.AddListener(ClosePanel);
            button2Text.text = Configuration.Instance.Localization.GetText(Localisation.CANCEL);
            button2.GetComponent<Image>().sprite = declineSprite;
            button2.gameObject.SetActive(true);
        }
        else
        {
            // The close button appears only when there is no decline action, so a dialog with a
            // cancel button has no separate close control.
            closeButton.SetActive(true);
            closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
            closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        }

        // The buttons panel that hideAll activated is hidden again when neither action was given.
        buttonsPanel.SetActive(acceptAction != null || declineAction != null);

        IconAndText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Array.Find returns the first ResourceVisualData whose resource matches, or null when none
    /// does; the method then returns a null sprite instead of throwing.
    /// </summary>
    Sprite GetResourceSprite(Resource resource)
    {
        Sprite sprite = null;
        var result = System.Array.Find(ResourceVisuals, x => x.resource == resource);
        if (result != null)
        {
            sprite = result.sprite;
        }
        return sprite;

    }
    #endregion

    #region EXCHANGE_DIALOG
    /// <summary>
    /// Shows how much of a resource is needed and what it costs in shields. The need and buy texts
    /// come from the 902 key fields; the resource icon depends on resource, but the payment button
    /// always shows the Shields sprite.
    /// </summary>
    public void ExchangeForShieldsDialog(Resource resource, int quantity, int cost, UnityAction acceptAction, UnityAction declineAction)
    {
        hideAll();

        //Setup texts
        titleText.text = Configuration.Instance.Localization.GetText(title902Id);
        needText.text = Configuration.Instance.Localization.GetText(need902Id);

        quantityText.text = quantity.ToString();

        buyText.text = Configuration.Instance.Localization.GetText(buy902Id);

        paymentText.text = cost.ToString();

        //Show payment resource
        if (resource == Resource.Gold)
        {
            // Only Gold and Mana have icons here.
            goldIcon.gameObject.SetActive(true);
        }
        else if (resource == Resource.Mana)
        {
            manaIcon.gameObject.SetActive(true);
        }
        else
        {
            // For any other resource a warning is logged and the dialog still opens, without a
            // resource icon.
            Debug.LogWarningFormat("ExchangeForShieldsDialog: {0}", "Resource not valid");
        }

        paymentText.text = cost.ToString();

        // Buttons
        paymentButton.onClick.RemoveAllListeners();
        // ClosePanel is added before acceptAction, so accepting closes the panel first and then
        // runs the caller's action; the close button below follows the same order with
        // declineAction.
        paymentButton.onClick.AddListener(ClosePanel);
        paymentButton.onClick.AddListener(acceptAction);

        paymentButtonResourceImage.overrideSprite = GetResourceSprite(Resource.Shields);

        paymentButton.gameObject.SetActive(true);

        closeButton.GetComponent<Button>().onClick.RemoveAllListeners();
        closeButton.GetComponent<Button>().onClick.AddListener(ClosePanel);
        closeButton.GetComponent<Button>().onClick.AddListener(declineAction);

        //Show visible stuff
        closeButton.SetActive(true);
        resourceObject.SetActive(true);
        needText.gameObject.SetActive(true);
        buyText.gameObject.SetActive(true);
        paymentPanel.SetActive(true);
    }
    #endregion 

    /// <summary>
    /// Replaces only the cost text of the payment dialog already open, e.g. after the price
    /// changes; it does not change the wired actions.
    /// </summary>
    public void UpdateCost(int value)
    {
        paymentText.text = value.ToString() + "";
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the same dialog id and building type are
    /// registered twice, and throws NullReferenceException if called before Awake has created the
    /// map.
    /// </summary>
    public void RegisterDialog(ModalPanelDetails details)
    {
        listOfDialogs.Add(details.dialogId.ToString() + details.buildingType.ToString(), details);
    }

    /// <summary>
    /// Shortcut for dialogs registered under BuildingType.Unknown.
    /// </summary>
    public ModalPanelDetails GetDialog(DialogId dialogId)
    {
        return GetDialog(dialogId, BuildingType.Unknown);
    }

    /// <summary>
    /// Returns the stored ModalPanelDetails object itself, with no copy, so a caller can change its
    /// fields before passing it to ShowDialog; a missing key throws KeyNotFoundException.
    /// </summary>
    public ModalPanelDetails GetDialog(DialogId dialogId, BuildingType buildingType)
    {
        return listOfDialogs[dialogId.ToString() + buildingType.ToString()];
    }

    /// <summary>
    /// Uses the same Dialog_024 key as ShowInfoDialog, so callers can change an info dialog's
    /// details before showing it.
    /// </summary>
    public ModalPanelDetails GetInfoDialog(BuildingType buildingType)
    {
        return listOfDialogs[Dialogs.DialogId.Dialog_024.ToString() + buildingType.ToString()];
    }

    /// <summary>
    /// Deactivates only the modal root, leaving child widgets and listeners as they are; the next
    /// Show method resets them through hideAll. Every button wired in this class calls it, so
    /// OnDialogClosed fires once per click that closes a dialog.
    /// </summary>
    public void ClosePanel()
    {
        modalPanelObject.SetActive(false);

        if (OnDialogClosed != null)
        {
            OnDialogClosed.Invoke();
        }
    }



    public void ClickOnButton1()
    {


    }

    public void ClickOnButton2()
    {


    }

    public void ClickOnButton3()
    {


    }
}
