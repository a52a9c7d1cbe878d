/*
 * Card in the new-building list for one building type. It shows the name, first-level construction
 * time and gold cost, how many the player owns against the cap allowed by the stadium level, an
 * illustration and a description. Init reads the configuration and the cached buildings and
 * colours the cost by whether stored gold covers it. Tapping raises OnBuildingSelected with the
 * type, while a click on a non-interactable Button shows a notification. The card switches between
 * an info panel and a description panel and shows the info panel whenever it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using UnityEngine.EventSystems;

public class NewBuildingSlotGUI : MonoBehaviour, IPointerClickHandler
{
    public NewBuildingDelegate OnBuildingSelected;

    [Header("References")]
    public Transform InfoPanel;
    public Transform DescriptionPanel;

    [Header("Localization")]
    public Text YouHaveLabel;

	[Header("Info to fill")]
    public Text Title;
    public Text TimeCost;
    public Text AmountAvailable;
    public Text GoldCost;
    public Image BuildingIllustration;
    public Text Description;

    [Header("Variants")]
    public Color EnoughMoneyColor;
    public Color NotEnoughMoneyColor;

    private BuildingType mType;
    /// <summary>
    /// Read-only view of the type stored by Init.
    /// </summary>
    public BuildingType BuildingType { get { return mType; } }

    public static readonly string YOU_HAVE 						= "021.text.buiding.quantity";
    public static readonly string NOTIFICATION_500_BODY			= "500.text.notification.nothing.new.to.build";

    //----------------------------------------------------------------------
    void OnEnable()
    {
        ShowInfo();
    }

    //----------------------------------------------------------------------
	public void Init(BuildingType type, Sprite buildingSprite)
    {
        mType = type;

        Localisation loc = Singleton<Configuration>.Instance.Localization;
        List<Building> buildings = Singleton<Cache>.Instance.Buildings;

        StringBuilder amounts = new StringBuilder();

        YouHaveLabel.text = loc.GetText(YOU_HAVE);

        Building stadium = buildings.Find(x => x.Type == global::BuildingType.Stadium);
        // A negative stadium level counts as 0 for the cap lookup.
        int availableLevel = (stadium.Level >= 0 ? stadium.Level : 0);
        BuildingConfiguration config = Singleton<Configuration>.Instance.Buildings.GetConfiguration(type);
        
        // Building's name
        Title.text = loc.GetText(config.Name);
        
        // Time cost
        int constructionTime = config.LevelProperties[0].ConstructionTime;
        // Level-0 properties give the time and cost of a newly placed building.
        TimeCost.text = TimeUtils.GetVerboseTime(constructionTime);

        // Amount you have / maximum amount allowed
        int maxCap = config.GetMaxCap(availableLevel);
        // With two of this type owned and a cap of 3, the label reads 2/3.
        int amountAvailable = buildings.FindAll(x => x.Type == type).Count;
        amounts.AppendFormat("{0}/{1}", amountAvailable, maxCap);
        AmountAvailable.text = amounts.ToString();

        // Coin cost
        int costG = config.LevelProperties[0].Cost;
        GoldCost.text = costG.ToString();

        // Building Sprite
        BuildingIllustration.overrideSprite = buildingSprite;

        // Description
        Description.text = loc.GetText(config.Description);

        // If you don't have enough coins, color the number on red to
        // notify player
        if(Singleton<Cache>.Instance.User.GoldStored >= costG)
        {
            // The comparison is greater-or-equal, so exactly enough gold counts as enough; this
            // only changes the colour and blocks nothing.
            GoldCost.color = EnoughMoneyColor;
        }
        else
        {
            GoldCost.color = NotEnoughMoneyColor;
        }
    }

    //----------------------------------------------------------------------
    public void OnTouched()
    {
        if(OnBuildingSelected != null)
        {
            OnBuildingSelected.Invoke(mType);
        }
    }

    //----------------------------------------------------------------------
    public void ShowInfo()
    {
        DescriptionPanel.gameObject.SetActive(false);
        InfoPanel.gameObject.SetActive(true);
    }

    //----------------------------------------------------------------------
    public void ShowDescription()
    {
        InfoPanel.gameObject.SetActive(false);
        DescriptionPanel.gameObject.SetActive(true);
    }

    //----------------------------------------------------------------------
    public void Remove()
    {
		// Clears the listener before recycling so a reused card cannot call a previous owner.
		OnBuildingSelected = null;
		this.Recycle();
    }

    public void OnPointerClick(PointerEventData eventData)
    {   
        //If the button is not interactable, it's probably because
        //the player has no more to build so we show a message
        Button button = GetComponent<Button>();
        // Only notifies; selecting a building goes through OnTouched. A Button component on this
        // object is required.
        if (!button.IsInteractable())
        {
            Singleton<Notifications>.Instance.ShowNotification(Singleton<Configuration>.Instance.Localization.GetText(NOTIFICATION_500_BODY));
        }
    }
}
