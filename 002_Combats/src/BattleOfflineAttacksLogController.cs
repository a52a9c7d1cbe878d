/*
 * Fills the offline attacks dialog with one slot per attack on the player's village taken from the
 * cache, with the attacked-village title and an accept label. Slot setup is the same as in the
 * battle log, except that no battle type icon is set. The slots then draw themselves in their own
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleOfflineAttacksLogController : MonoBehaviour {
    public GameObject message;
    public GameObject grid;
    public Text title;
    public Text button;
    /// <summary>
    /// Localization keys; values set in the Inspector override these defaults.
    /// </summary>
    public string villageAttackedId = "text.your.village.has.been.attacked";
    public string buttonAcceptId = "000.text.accept";
    private List<GameObject> battleList = new List<GameObject>();

	void Start () {
        FillLogBattle();        
	}
	
	void FillLogBattle () {
        title.text = Singleton<Configuration>.Instance.Localization.GetText(villageAttackedId);
        button.text = Singleton<Configuration>.Instance.Localization.GetText(buttonAcceptId);
        GameObject slotBattle;
        List<BattleReport> listByOrder = Singleton<Cache>.Instance.VillageAttacks;
        // The reversed loop plus SetAsFirstSibling keeps the grid in cache order: the last attack
        // is placed first and each earlier one goes above it.
        for (int i = listByOrder.Count - 1; i >= 0; i--)
        {
            slotBattle = Instantiate(message);
            SlotBattle controller = slotBattle.GetComponentInChildren<SlotBattle>();

            controller.userName.text = listByOrder[i].OpponentName;
            controller.level.text = listByOrder[i].OpponentLevel.ToString();
            controller.trophy.text = listByOrder[i].OpponentCups.ToString();
            controller.local.text = listByOrder[i].LocalScore.ToString();
            controller.visit.text = listByOrder[i].VisitorScore.ToString();
            // isActive picks the online panel over the attack panel when the slot is selected, and
            // Timestamp is what identifies the selected slot.
            controller.isActive = listByOrder[i].IsActive;
            controller.idUser = listByOrder[i].OpponentId;
            controller.Timestamp = listByOrder[i].Timestamp;
            controller.setResult(listByOrder[i].Result);
            controller.setGoldLost(listByOrder[i].GoldLost);
            controller.setCupsLost(listByOrder[i].CupsLost);
            controller.setLeague(listByOrder[i].OpponentLeague);
            controller.setTimeAgo(listByOrder[i].Timestamp);

            slotBattle.transform.SetParent(grid.transform, false);
            LayoutRebuilder.MarkLayoutForRebuild(grid.transform as RectTransform);
            slotBattle.transform.SetAsFirstSibling();
            battleList.Add(slotBattle);
        }
    }
}
