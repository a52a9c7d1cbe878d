/*
 * Draws one row of a battle list and handles its selection. The list controllers set the texts and
 * call the set methods first. Start then parses the color strings, loads the localized texts and
 * calls DrawSlot, which colors the row by result and shows the opponent's league. Selecting a row
 * swaps in the attack or online panel, writes the opponent id and timestamp to PlayerPrefs, and
 * raises a hub event that makes every other listening slot with a different timestamp deselect
 * itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Slot of the dialog of the different battles to see
public class SlotBattle : MonoBehaviour {
    [Header("General")]
    [Space(5f)]
    public Text userName;
    public Text level;
    public Text result;
    public Text local;
    public Text visit;
    public Text time;
    public Text trophy;
    public Text won;
    public Text gold;
    public Image league;
    public Text leagueNumber;
    public Image battleTypeImage;
    public Image resultBackground;

    [Space(5f)]
    [Header("Shields")]
    public RankingVisualData RankingVisuals;

    public Sprite playerAttackTypeImage;
    public Sprite villateAttackTypeImage;

    #region PRIVATE_PROPERTIES
    /// <summary>
    /// Parsed from the color strings below in Start; until then they keep their default values.
    /// </summary>
    private Color redBackground;
    private Color redText;
    private Color greenBackground;
    private Color greenText;
    private Color yellowBackground;
    private Color yellowText;
    private Color bronzeText;
    private Color silverText;
    private Color goldText;

    /// <summary>
    /// Only three outcomes exist. setResult maps codes 0, 1 and 2 and ignores any other value.
    /// </summary>
    private enum Result { Win, Lose, Draw };

    /// <summary>
    /// Raw league string; the class and level parsed from it set DrawSlot's shield and numeral.
    /// </summary>
    private string userLeague;
    private RankingClass mRankingClass;
    private int mRankingLevel;
    
   

    private string win;
    private string lose;
    private string draw;
    /// <summary>
    /// Identifies the slot during selection: its text is written to PlayerPrefs on select and
    /// compared as text by the other slots.
    /// </summary>
    public System.DateTime Timestamp;
    #endregion

    #region COMBAT
    [Header("Combat")]
    static readonly string ID_COMBAT = "fighterID";
    static readonly string FORCE_COMBAT = "force";
    static readonly string TIME_COMBAT = "fightTime";

    private UnityAction listener;
    public Toggle userToggle;

    public GameObject normalState;
    public GameObject combatState;
    public GameObject onlineState;

    /// <summary>
    /// Selection is tracked here rather than read from the toggle's value.
    /// </summary>
    private bool isSelected;

    public Text attack;
    public Text online;

    /// <summary>
    /// When true, selecting the slot shows the online panel instead of the combat panel.
    /// </summary>
    public bool isActive;
    public string idUser;
    #endregion

    #region COLORS
    [Space(5f)]
    [Header("Colors")]
    public string colorRedBackground                                                =                       "#E36F3BFF";
    public string colorRedText                                                      =                       "#F76948FF";
    public string colorGreenBackground                                              =                       "#3AB74AFF";
    public string colorGreenText                                                    =                       "#8CC63FFF";
    public string colorYellowBackground                                             =                       "#E4B34AFF"; 
    public string colorYellowText                                                   =                       "#D6DF3CFF";
    public string colorBronzeText                                                   =                       "#6B5B29FF";
    public string colorSilverText                                                   =                       "#A2A3A6FF";
    public string colorGoldText                                                     =                       "#898B00FF";

    /// <summary>
    /// Defaults to draw, so a slot whose result is never set, or set to an unknown code, is drawn
    /// as a draw.
    /// </summary>
    private Result userResult = Result.Draw;
    #endregion

    #region GEN TEXT
    [Space(5f)]
    [Header("Texts")]
    public string winId                                                             = "207.text.win";
    public string loseId                                                            = "207.text.lose";
    public string drawId                                                            = "207.text.draw";
    public string agoId                                                             = "207.text.ago";
    public string buttonAttackId                                                    = "000.text.attack";
    public string playerOnlineId                                                    = "000.text.player.online";
    #endregion

    /// <summary>
    /// Runs after the list controller's set calls, because Start comes after Instantiate returns,
    /// so DrawSlot already sees the result and league.
    /// </summary>
    void Start()
    {
        ColorUtility.TryParseHtmlString(colorRedBackground, out redBackground);
        ColorUtility.TryParseHtmlString(colorRedText, out redText);
        ColorUtility.TryParseHtmlString(colorGreenBackground, out greenBackground);
        ColorUtility.TryParseHtmlString(colorGreenText, out greenText);
        ColorUtility.TryParseHtmlString(colorYellowBackground, out yellowBackground);
        ColorUtility.TryParseHtmlString(colorYellowText, out yellowText);
        ColorUtility.TryParseHtmlString(colorGoldText, out goldText);
        ColorUtility.TryParseHtmlString(colorSilverText, out silverText);
        ColorUtility.TryParseHtmlString(colorBronzeText, out bronzeText);

        win = Singleton<Configuration>.Instance.Localization.GetText(winId);
        lose = Singleton<Configuration>.Instance.Localization.GetText(loseId);
        draw = Singleton<Configuration>.Instance.Localization.GetText(drawId);

        attack.text = Singleton<Configuration>.Instance.Localization.GetText(buttonAttackId);
        online.text = Singleton<Configuration>.Instance.Localization.GetText(playerOnlineId);
        DrawSlot();
        isSelected = false;

        // Every slot subscribes to the same hub event, so selecting one notifies all of them.
        userToggle.onValueChanged.AddListener(OnChangeState);
        listener = new UnityAction(UserClickOnUserRanking);
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnUserRanking, listener);
    }

    void OnDestroy()
    {
        HudEventManager.StopListening(UIEvents.HudEvents.UserClickOnUserRanking, listener);
    }

    #region COMBAT   
    /// <summary>
    /// Flips the selection on every toggle change, whatever the new state is. When selected, it
    /// tints the background, shows the online panel for active opponents or the combat panel
    /// otherwise, stores the id and timestamp, and raises the event. When deselected, it restores
    /// the normal panel, and DrawSlot resets the background color.
    /// </summary>
    public void OnChangeState(bool state)
    {
        isSelected = !isSelected;

        if (isSelected)
        {
            resultBackground.color = new Color32(161, 086, 043, 255);
            if (!isActive)
            {
                normalState.SetActive(false);
                combatState.SetActive(true);
                onlineState.SetActive(false);
            }
            else
            {
                normalState.SetActive(false);
                combatState.SetActive(false);
                onlineState.SetActive(true);
            }
            PlayerPrefs.SetString(ID_COMBAT, idUser);
            PlayerPrefs.SetString(TIME_COMBAT, Timestamp.ToString());
            // The selecting slot also receives this event, but its own timestamp matches the
            // stored one, so it stays selected.
            HudEventManager.TriggerEvent(UIEvents.HudEvents.UserClickOnUserRanking);
        }
        else
        {
            normalState.SetActive(true);
            combatState.SetActive(false);
            onlineState.SetActive(false);
            DrawSlot();
        }     
    }

    /// <summary>
    /// Deselects this slot when the stored timestamp is not its own. Two slots with equal
    /// timestamps would both stay selected.
    /// </summary>
    public void UserClickOnUserRanking()
    {
        if (PlayerPrefs.GetString(TIME_COMBAT) != Timestamp.ToString())
        {
            DeselectUser();
        }
    }

    /// <summary>
    /// Resets selection and redraws; the toggle's own isOn value is left as it is.
    /// </summary>
    public void DeselectUser()
    {
        isSelected = false;
        Debug.LogError("DRAW USER - " + userName.text.ToString());
        normalState.SetActive(true);
        combatState.SetActive(false);
        onlineState.SetActive(false);
        DrawSlot();
    }
    #endregion
    #region GENERAL HELPERS
    //League & result
    public void setLeague(string res)
    {
        userLeague = res;
        if (!string.IsNullOrEmpty(res))
        {
            Ranking.ParseClass(res, out mRankingClass, out mRankingLevel);
        }
    }

    /// <summary>
    /// Maps the server result code: 0 is a loss, 1 a win, 2 a draw.
    /// </summary>
    public void setResult(int res)
    {
        switch(res)
        {
            case 0: userResult = Result.Lose; break;
            case 2: userResult = Result.Draw; break;
            case 1: userResult = Result.Win;break;
            default: break;
        }
    }

    // Cups model
    public void setCupsLost(int cupsLost)
    {
        string model = string.Empty;
        if(cupsLost >= 0)
        {
            model = "+";
        }
        model += cupsLost.ToString();
        won.text = model;
    }

    //Gold model
    public void setGoldLost(int goldLost)
    {
        string model = string.Empty;
        if (goldLost >= 0)
        {
            model = "+";
        }
        model += goldLost.ToString();
        gold.text = model;
    }

    /// <summary>
    /// Builds the time elapsed since timeDate, measured against UtcNow, so timeDate is expected in
    /// UTC. Each unit is added when the absolute duration in seconds passes it. For example, 90061
    /// seconds gives 1 D 1 H 1 M, 3700 seconds gives 1 H 1 M, and anything up to 60 seconds gives 1
    /// M. The text fills the localized ago message.
    /// </summary>
    public void setTimeAgo(System.DateTime timeDate)
    {
        string res = string.Empty;
        System.DateTime actual = System.DateTime.UtcNow;

        System.TimeSpan diffResult = new System.TimeSpan(actual.Ticks - timeDate.Ticks).Duration();
        double duration = System.Math.Abs(diffResult.TotalSeconds);

        if (duration > 86400)
        {
            res += diffResult.Days + " D ";
        }
        if (duration > 3600)
        {
            res += diffResult.Hours + " H ";
        }
        if (duration > 60)
        {
            res += diffResult.Minutes + " M ";
        }    
        else
        {
            res += "1 M ";
        }

        time.text = draw = Singleton<Configuration>.Instance.Localization.GetText(agoId, res);
    }

    /// <summary>
    /// Village attacks get the village icon; every other battle gets the player attack icon.
    /// </summary>
    public void setTypeImage(bool isVillageAttack)
    {
        if (!isVillageAttack)
        {
            battleTypeImage.sprite = playerAttackTypeImage;
        }
        else
        {
            battleTypeImage.sprite = villateAttackTypeImage;
        }
    }

    // Common Slot Design
    public void DrawSlot()
    {
        switch (userResult)
        {
            case Result.Win:
                resultBackground.color = greenBackground;
                this.result.color = greenText;
                result.text = win;
                break;

            case Result.Lose:
                resultBackground.color = redBackground;
                this.result.color = redText;
                result.text = lose;
                break;

            case Result.Draw:
                resultBackground.color = yellowBackground;
                this.result.color = yellowText;
                result.text = draw;
                break;

            default:
                resultBackground.color = yellowBackground;
                this.result.color = yellowText;
                result.text = draw;
                break;
        }

        // The shield is always shown, using the class and level parsed in setLeague.
        league.gameObject.SetActive(true);
        league.overrideSprite = RankingVisuals.GetSprite(mRankingClass);
        leagueNumber.color = RankingVisuals.GetColor(mRankingClass);
        leagueNumber.text = StringUtils.ArabicToRoman(mRankingLevel);

    }

    /// <summary>
    /// Bound to the fight button; it only sets the fight flag to 1.
    /// </summary>
    public void OnButtonFight()
    {
        PlayerPrefs.SetInt(FORCE_COMBAT, 1);
    }
    #endregion
}
