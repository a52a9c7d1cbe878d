/*
 * Fills the battle history dialog with one slot per cached battle report when the dialog starts.
 * Each report's fields are copied into the slot's SlotBattle. That component draws its colors and
 * texts in its own Start, which runs after these values are set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleLogController : MonoBehaviour {
    public GameObject message;
    public GameObject grid;
    public Text title;
    /// <summary>
    /// Localization key for the title; serialized, so a value set in the Inspector overrides this
    /// default.
    /// </summary>
    public string title207Id = "207.text.title";
    private List<GameObject> battleList = new List<GameObject>();

    private void Start()
    {
        FillLogBattle();
    }


    /// <summary>
    /// Destroys every slot made by FillLogBattle and starts an empty list.
    /// </summary>
    private void RemoveLogBattle()
    {
        for(int i=0; i < battleList.Count; i++)
        {
            Destroy(battleList[i]);
        }
        battleList = new List<GameObject>();
    }

    private void FillLogBattle()
    {
        title.text = Singleton<Configuration>.Instance.Localization.GetText(title207Id);
        List<BattleReport> listByOrder = Singleton<Cache>.Instance.BattleReports;
        // Walks the reports from last to first, moving each new slot to the top of the grid, so
        // the grid matches the cache order. For reports A, B, C: C goes in first, then B above it,
        // then A above both.
        for (int i = listByOrder.Count - 1; i >= 0 ; i--)
        {
            GameObject slotBattle = Instantiate(message);
            SlotBattle controller = slotBattle.GetComponentInChildren<SlotBattle>();

            controller.userName.text = listByOrder[i].OpponentName;
            controller.level.text = listByOrder[i].OpponentLevel.ToString();
            controller.trophy.text = listByOrder[i].OpponentCups.ToString();
            controller.local.text = listByOrder[i].LocalScore.ToString();
            controller.visit.text = listByOrder[i].VisitorScore.ToString();
            controller.isActive = listByOrder[i].IsActive;
            controller.idUser = listByOrder[i].OpponentId;
            controller.Timestamp = listByOrder[i].Timestamp;
            controller.setResult(listByOrder[i].Result);
            controller.setCupsLost(listByOrder[i].CupsLost);
            controller.setGoldLost(listByOrder[i].GoldLost);
            controller.setLeague(listByOrder[i].OpponentLeague);
            controller.setTimeAgo(listByOrder[i].Timestamp);
            controller.setTypeImage(listByOrder[i].IsVillageAttack);

            slotBattle.transform.SetParent(grid.transform, false);
            // Marks the grid layout dirty so it is rebuilt around the new child.
            LayoutRebuilder.MarkLayoutForRebuild(grid.transform as RectTransform);
            slotBattle.transform.SetAsFirstSibling();
            battleList.Add(slotBattle);
        }
    }
}
