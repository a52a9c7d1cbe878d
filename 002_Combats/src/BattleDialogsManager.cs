/*
 * Opens and closes the battle dialogs when toolbar hub events arrive. Each dialog is a copy of a
 * prefab, placed under this object and destroyed on close. Awake ties one toggle handler to each
 * event, and each handler flips its own flag, so the same event both shows and hides its dialog.
 * Once the cache is ready, OnConfigCacheReady shows the first failed battle, then the offline
 * attacks once that dialog is accepted, and compares the stored league with the current one to
 * decide whether to show the league-change dialog. The ranking dialog is built only after the
 * server answers, with a loading blocker shown meanwhile, and every close raises its matching
 * UnityEvent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleDialogsManager : MonoBehaviour
{
    #region IDS
    /// <summary>
    /// PlayerPrefs key that holds the last league the player has seen, so a change can be detected
    /// in a later session.
    /// </summary>
    private static readonly string LEAGUE = "league";
    /// <summary>
    /// Localization key of the text shown on the blocker while the ranking loads.
    /// </summary>
    private static readonly string LOADING = "000.text.loading";

    #endregion

    #region PROPERTIES
    [Space(5f), Header("General")]
    public GameObject battleLogDialog;
    public GameObject battleRankingDialog;
    public GameObject battleOfflineAttacksDialog;
    public GameObject rankingChangeDialog;

    /// <summary>
    /// Component prefab: Instantiate copies its whole GameObject and returns the copy's component,
    /// which Init then fills.
    /// </summary>
    public ErrorBattleDialogController battleErrorDialog;

    private UnityAction listenerReport;
    private UnityAction listenerRanking;
    private UnityAction listenerOfflineAttacks;
    private UnityAction listenerChangeLeague;

    /// <summary>
    /// Each flag mirrors whether its dialog is open, and the toggle handlers rely on it to choose
    /// between showing and closing; a flag out of step makes the next event do the opposite of what
    /// is expected.
    /// </summary>
    private bool isOnBattlesLog;
    private bool isOnRanking;
    private bool isOnOfflineAttacksLog;
    private bool isOnErrorBattles;
    private bool isOnRankingChange;

    /// <summary>
    /// Live copies of the prefabs above, kept so the close methods can destroy them.
    /// </summary>
    private GameObject battlesDialog;
    private GameObject rankingDialog;
    private GameObject offlineAttacksDialog;
    private GameObject changeDialog;

    /// <summary>
    /// Cached by Instance() after the first scene search.
    /// </summary>
    private static BattleDialogsManager modalPanel;

    /// <summary>
    /// Last ranking received from the server, handed to the ranking dialog when it is built.
    /// </summary>
    private Ranking mRanking;
    private List<RankingLevel> rankingLevels;

    public bool IsBattlesLogBeingShown { get { return isOnBattlesLog; } }
    public bool IsRankingBeingShown { get { return isOnRanking; } }
    public bool IsOfflineAttacksBeingShown { get { return isOnOfflineAttacksLog; } }
    public bool IsErrorBattlesBeingShown { get { return isOnErrorBattles; } }
    public bool IsRankingChangeShown { get { return isOnRankingChange; } }

    public UnityEvent OnOfflineAttacksDialogClosed = new UnityEvent();

    public UnityEvent OnRankingDialogClosed = new UnityEvent();
    public UnityEvent OnBattleReportsDialogClosed = new UnityEvent();
    public UnityEvent OnErrorBattlesDialogClosed = new UnityEvent();
    public UnityEvent OnRankingChangeDialogClosed = new UnityEvent();
    public UnityEvent OnRankingChangeDialogClear = new UnityEvent();
    #endregion

    #region GETTERS
    /// <summary>
    /// Searches the scene on first call and caches the result. If none is active, it logs an error
    /// and returns null, and the search runs again on the next call because the cached field stays
    /// empty.
    /// </summary>
    public static BattleDialogsManager Instance()
    {
        if (!modalPanel)
        {
            modalPanel = FindObjectOfType(typeof(BattleDialogsManager)) as BattleDialogsManager;
            if (!modalPanel)
                Debug.LogError("There needs to be one active ModalPanel script on a GameObject in your scene.");
        }
        return modalPanel;
    }
    #endregion

    #region PrivateFunctions
    private void Awake()
    {
        // Each hub event maps to a toggle handler, so a second click on the same toolbar button
        // closes the dialog the first click opened.
        listenerReport = new UnityAction(OnShowCloseBattleLogDialog);
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnBattleLog, listenerReport);
        listenerRanking = new UnityAction(OnShowCloseRankingDialog);
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnRanking, listenerRanking);
        listenerOfflineAttacks = new UnityAction(OnShowCloseOfflineAttacksDialog);
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnOfflineAttacks, listenerOfflineAttacks);
        listenerChangeLeague = new UnityAction(OnShowCloseChangeLeagueDialog);
        HudEventManager.StartListening(UIEvents.HudEvents.UserClickOnChangeLeague, listenerChangeLeague);

        isOnBattlesLog = false;
        isOnRanking = false;
        isOnOfflineAttacksLog = false;
        isOnErrorBattles = false;
        isOnRankingChange = false;
    }
    #endregion

    #region BattleReports
    /// <summary>
    /// Runs once cached user data is available. Only the first failed battle is shown. Accepting it
    /// destroys the dialog and, if offline attacks exist, raises the offline attacks event so that
    /// list follows. With no failed battles the offline attacks open at once. The league check runs
    /// immediately in both cases, not after these dialogs close.
    /// </summary>
    public void OnConfigCacheReady()
    {
        if(Singleton<Cache>.Instance.ErrorBattles.Count > 0)
        {
            isOnErrorBattles = true;
            // SetParent without a false flag keeps the world transform, so the local scale is
            // reset to one right after.
            var dialog = Instantiate(battleErrorDialog);
            dialog.transform.SetParent(this.transform);
            dialog.transform.localScale = Vector3.one;
            dialog.Init(Singleton<Cache>.Instance.ErrorBattles[0], delegate {
                isOnErrorBattles = false;
                Destroy(dialog.gameObject);
                
                if(Singleton<Cache>.Instance.VillageAttacks.Count > 0)
                {
                    // Goes through the same toggle as a toolbar click, so this opens the list only
                    // while its flag is false.
                    HudEventManager.TriggerEvent(UIEvents.HudEvents.UserClickOnOfflineAttacks);
                }

                if (OnErrorBattlesDialogClosed != null)
                {
                    OnErrorBattlesDialogClosed.Invoke();
                }
            });
            // Show dialog
        }
        else if(Singleton<Cache>.Instance.VillageAttacks.Count > 0)
        {
            // Show dialog
            HudEventManager.TriggerEvent(UIEvents.HudEvents.UserClickOnOfflineAttacks);
        }
        CheckLeagueChanges();
    }
    #endregion

    /// <summary>
    /// Compares the current league string with the one stored under LEAGUE. On first run nothing is
    /// stored, so the league is saved and the clear event fires with no dialog. On a mismatch the
    /// league-change dialog opens and stores the new value. When they are equal, only the clear
    /// event fires. So after a level change the dialog appears once, and the next check finds the
    /// strings equal.
    /// </summary>
    private void CheckLeagueChanges()
    {
        string latest = Ranking.RankingToString(Singleton<Cache>.Instance.User.RankingClass, Singleton<Cache>.Instance.User.RankingLevel);
        string previous = PlayerPrefs.GetString(LEAGUE);
        if (string.IsNullOrEmpty(previous))
        {
            PlayerPrefs.SetString(LEAGUE, latest);
            if (OnRankingChangeDialogClear != null)
            {
                OnRankingChangeDialogClear.Invoke();
            }
        } else if(latest != previous)
        {
            
            ShowLeagueDialog(latest);
        }
        else if (OnRankingChangeDialogClear != null)
        {
            OnRankingChangeDialogClear.Invoke();
        }
    }

    #region ChangeLeagueDialog
    private void OnShowCloseBattleLogDialog()
    {
        isOnBattlesLog = !isOnBattlesLog;
        if (isOnBattlesLog)
        {
            ShowBattleLogDialog();
        }
        else
        {
            CloseBattleLogDialog();
        }
    }

    /// <summary>
    /// Builds the league-change dialog from the user's cached class and level. The league is stored
    /// as soon as the dialog opens, not on close, so it is shown once per change even if it is
    /// never dismissed.
    /// </summary>
    private void ShowLeagueDialog(string league)
    {
        isOnRankingChange = true;
        changeDialog = Instantiate(rankingChangeDialog) as GameObject;
        RankingChangeController controller = changeDialog.GetComponentInChildren<RankingChangeController>();
        controller.Setup(Singleton<Cache>.Instance.User.RankingClass, Singleton<Cache>.Instance.User.RankingLevel);
        changeDialog.transform.SetParent(this.transform, false);
        PlayerPrefs.SetString(LEAGUE, league);
    }

    /// <summary>
    /// The change-league event only ever closes this dialog, because opening goes through
    /// CheckLeagueChanges; changeDialog must already exist.
    /// </summary>
    private void OnShowCloseChangeLeagueDialog()
    {
        Destroy(changeDialog.gameObject);
        isOnRankingChange = false;
        if(OnRankingChangeDialogClosed != null)
        {
            OnRankingChangeDialogClosed.Invoke();
        }
    }
    #endregion
    #region CHAT
    private void ShowBattleLogDialog()
    {
        // Parented with worldPositionStays false so the prefab keeps its own local layout under
        // this object.
        battlesDialog = Instantiate(battleLogDialog) as GameObject;
        battlesDialog.transform.SetParent(this.transform, false);
    }

    private void CloseBattleLogDialog()
    {
        Destroy(battlesDialog.gameObject);
        if(OnBattleReportsDialogClosed != null)
        {
            OnBattleReportsDialogClosed.Invoke();
        }
    }
    #endregion
    #region RANKING
    /// <summary>
    /// Opening only starts the server request; the dialog itself appears in OnRankingRetrieved. The
    /// flag is already true while waiting, and the failure branch there sets it back to false.
    /// </summary>
    private void OnShowCloseRankingDialog()
    {
        isOnRanking = !isOnRanking;
        if (isOnRanking)
        {
            RetrieveRanking();
        }
        else
        {
            CloseRankingDialog();
        }
    }
    #endregion

    #region OFFLINEATTACKS
    private void OnShowCloseOfflineAttacksDialog()
    {
        isOnOfflineAttacksLog = !isOnOfflineAttacksLog;
        if (isOnOfflineAttacksLog)
        {
            ShowOfflineAttackLogDialog();
        }
        else
        {
            CloseOfflineAttackDialog();
        }
    }

    private void ShowOfflineAttackLogDialog()
    {
        offlineAttacksDialog = Instantiate(battleOfflineAttacksDialog) as GameObject;
        // Applied while the copy is still a root object, as DontDestroyOnLoad requires, before it
        // is placed under this manager.
        DontDestroyOnLoad(offlineAttacksDialog);
        offlineAttacksDialog.transform.SetParent(this.transform, false);
    }

    private void CloseOfflineAttackDialog()
    {
        Destroy(offlineAttacksDialog.gameObject);
        if (OnOfflineAttacksDialogClosed != null)
        {
            OnOfflineAttacksDialogClosed.Invoke();
        }
    }
    #endregion

    #region RANKING
    private void OnShowRankingDialog()
    {
        rankingDialog = Instantiate(battleRankingDialog) as GameObject;
        RankingController rankingController = rankingDialog.GetComponentInChildren<RankingController>();
        rankingController.Setup(mRanking);
        rankingDialog.transform.SetParent(this.transform, false);
    }

    private void CloseRankingDialog()
    {
        // Lets the ranking controller recycle its slots before the dialog is destroyed.
        RankingController rankingController = rankingDialog.GetComponentInChildren<RankingController>();
        if (rankingController != null)
        {
            rankingController.RecycleSlots();
        }
        Destroy(rankingDialog.gameObject);
        if(OnRankingDialogClosed != null)
        {
            OnRankingDialogClosed.Invoke();
        }
    }

    /// <summary>
    /// ContextMenu lets this request also be started from the Inspector. Shows a blocker, which the
    /// response handler hides, then asks the server for the ranking using the cached device id.
    /// </summary>
    [ContextMenu("Retrieve Ranking")]
    public void RetrieveRanking()
    {
        Singleton<HudController>.Instance.Blocker.Show(Singleton<Configuration>.Instance.Localization.GetText(LOADING), false);
        Singleton<Backend>.Instance.RankingGet(Singleton<Cache>.Instance.User.DeviceID, OnRankingRetrieved);
    }

    #region BackendResponse
    /// <summary>
    /// Hides the blocker first in every case. On success it stores the ranking and builds the
    /// dialog. On a connection error it shows a simple dialog with empty handlers, and any other
    /// code is logged. Either failure resets the ranking flag so the next click tries again.
    /// </summary>
    private void OnRankingRetrieved(BackendResponse response, Ranking ranking)
    {
        Singleton<HudController>.Instance.Blocker.Hide(true);
        if (response.Status == ResponseStatus.OK)
        {
            mRanking = ranking;            
            OnShowRankingDialog();
        }
        else
        {
            if (response.Code == Backend.WWW_ERROR_CODE)
            {
                Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(string.Empty, Localisation.UNABLE_TO_CONNECT, Localisation.ACCEPT, () => { }, () => { });
            }
            else
            {
                Debug.LogError("Backend Error [" + response.Code + "] : " + response.Text + " (" + response.Content + ")", this);
            }
            isOnRanking = false;
        }
    }
    #endregion
    #endregion
}
