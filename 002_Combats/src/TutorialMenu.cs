/*
 * HUD menu shown during the tutorial. Each time it is shown, it refreshes the workers counter and
 * then either ends the tutorial or shows its resource bars. Ending it means restoring the village,
 * removing this menu and opening the village menu. The bars are the fixed mandatory set plus
 * optional ones that tutorial steps add. It follows the cache's construction start, rejection and
 * finish events to keep the counter current. When a construction finishes while the menu has
 * focus, it also shows a completed or upgraded notification. The HUD hook lives from Awake to
 * OnDestroy and the cache hooks from Start to OnRemoval.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
public class TutorialMenu : HudMenu
{

    public static readonly ResourceBar[] MANDATORY_BARS = new ResourceBar[1];

    public BarController workersBar;

    private int mLastWorkersCap = -1;
    private List<ResourceBar> mOptionalBars = new List<ResourceBar>();

    void Awake()
    {
        Singleton<HudController>.Instance.OnMenuShown += OnMenuShown;
    }

    void Start()
    {
        Subscribe();
    }

    void OnDestroy()
    {
        if (Singleton<HudController>.Instance != null)
        {
            Singleton<HudController>.Instance.OnMenuShown -= OnMenuShown;
        }
    }

    public override ResourceBar[] GetBarsRequired()
    {
        return GetAllRequiredBars();
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Tutorial;
    }

    public override string GetTitle()
    {
        return null;
    }

    public override void OnRemoval()
    {
        Unsubscribe();
    }

    public void OnMenuShown(HudMenu menu)
    {
        // OnMenuShown fires for every menu, so this only reacts when this menu itself is shown.
        if (menu == this)
        {
            UpdateWorkersBar();
            Init();
        }
    }

    public void Init()
    {
        HashSet<TutorialStep> completed = Singleton<Cache>.Instance.TutorialsCompleted;

        // A finished tutorial and a disabled tutorial both lead to leaving it for the village.
        if (IsTutorialFinished() || !Singleton<Tutorial>.Instance.TutorialEnabled)
        {
          Singleton<Tutorial>.Instance.RestoreVillage();

            Singleton<HudController>.Instance.RemoveMenu(MenuType.Tutorial, true);
            Singleton<HudController>.Instance.OpenMenu(MenuType.Village);
        }
        else
        {
            // Optional bars are reset on each show, so bars added during an earlier showing don't
            // carry over.
            mOptionalBars = new List<ResourceBar>();
            UpdateHudBars();
        }
    }

    public void AddRequiredBars(params ResourceBar[] bars)
    {
        // Duplicates are skipped; the final bar list is the mandatory bars first, then the
        // optional ones in the order they were added.
        for (int i = 0; i < bars.Length; i++)
            if (!mOptionalBars.Contains(bars[i]))
                mOptionalBars.Add(bars[i]);

        UpdateHudBars();
    }

    private bool IsTutorialFinished()
    {
        // Reports the tutorial as unfinished while the cache isn't initialized, even if the
        // finishing step was completed.
        return Singleton<Cache>.Instance.IsInitialized &&
            Singleton<Cache>.Instance.TutorialsCompleted.Contains(TutorialStep.FinishTutorial);
    }

    private void UpdateHudBars()
    {
        Singleton<HudController>.Instance.resourceBarsPanel.ShowBars(GetAllRequiredBars());
    }

    private ResourceBar[] GetAllRequiredBars()
    {
        List<ResourceBar> bars = new List<ResourceBar>();
        bars.AddRange(MANDATORY_BARS);
        if (mOptionalBars != null)
        {
            bars.AddRange(mOptionalBars);
        }
        return bars.ToArray();
    }

    private void OnConstructionEvent(ConstructionProcess process)
    {
        UpdateWorkersBar();
    }

    private void OnConstructionFinished(ConstructionProcess process)
    {
        if (mOnFocus)
        {
            string notification;
            // A level above zero is announced as an upgrade of an existing building, level zero as
            // a completed construction.
            if (process.Building.Level > 0)
            {
                notification = Singleton<Configuration>.Instance.Localization.GetText(Notifications.CONSTRUCTION_UPGRADED);
            }
            else
            {
                notification = Singleton<Configuration>.Instance.Localization.GetText(Notifications.CONSTRUCTION_COMPLETE);
            }
            Singleton<Notifications>.Instance.ShowNotification(notification);
        }
    }

    private void UpdateWorkersBar()
    {
        StringBuilder sb = new StringBuilder();
        int constructionWorkers = Singleton<Cache>.Instance.User.Constructors;
        // Shows busy over total workers: 3 constructors with 1 free gives "2 / 3".
        sb.AppendFormat("{0} / {1}", constructionWorkers - Singleton<Cache>.Instance.FreeConstructors, constructionWorkers);
        workersBar.innerText.text = sb.ToString();
    }

    private void Subscribe()
    {
        Singleton<Cache>.Instance.OnBuildingStart.AddListener(OnConstructionEvent);
        Singleton<Cache>.Instance.OnBuildingConstructionRejected.AddListener(OnConstructionEvent);

        Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnConstructionEvent);

        // The finish event has two listeners: one refreshes the counter and this one sends the
        // notification.
        Singleton<Cache>.Instance.OnBuildingFinish.AddListener(OnConstructionFinished);
    }

    private void Unsubscribe()
    {
        if (Singleton<Cache>.Instance != null)
        {
            Singleton<Cache>.Instance.OnBuildingStart.RemoveListener(OnConstructionEvent);
            Singleton<Cache>.Instance.OnBuildingConstructionRejected.RemoveListener(OnConstructionEvent);
            Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnConstructionEvent);

            Singleton<Cache>.Instance.OnBuildingFinish.RemoveListener(OnConstructionFinished);
        }
    }
}
