using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission list menu.
/// </summary>
public class MissionsMenu : HudMenu 
{
  /// <summary>
  /// The missions menu name.
  /// </summary>
  public static readonly string MISSIONS_NAME = "400.text.missions";

  /// <summary>
  /// Missions menu's type.
  /// </summary>
  public static readonly MenuType MENU_TYPE = MenuType.Missions;

  /// <summary>
  /// Bars to show.
  /// </summary>
  private static readonly ResourceBar[] BARS_REQUIRED = new ResourceBar[]
  {
    ResourceBar.Gold,
    ResourceBar.Mana,
    ResourceBar.Shields
  };

  /// <summary>
  /// Prefab for each row's content.
  /// </summary>
  [Header("Prefabs")]
  public GameObject missionRowPrefab;

  /// <summary>
  /// Parent object for the row.
  /// </summary>
  [Header("References")]
  public GameObject rowContent;

  /// <summary>
  /// Loading panel.
  /// </summary>
  public LoadingPanel LoadingPanel;

  /// <summary>
  /// Returns the bars required for this menu.
  /// </summary>
  /// <returns>List of Bars.</returns>
  public override ResourceBar[] GetBarsRequired()
  {
    return BARS_REQUIRED;
  }

  /// <summary>
  /// Returns the menu type for this menu.
  /// </summary>
  /// <returns>Type of menu.</returns>
  public override MenuType GetMenuType()
  {
    return MENU_TYPE;
  }

  /// <summary>
  /// Returns the title to be shown on the info popup.
  /// </summary>
  /// <returns>The title.</returns>
  public override string GetTitle()
  {
    return Singleton<Configuration>.Instance.Localization.GetText(MISSIONS_NAME);
  }

  /// <summary>
  /// Called when the focus has been gained.
  /// </summary>
  public override void OnFocusGained()
  {
    base.OnFocusGained();

    // Update missions
    Refresh();
  }

  /// <summary>
  /// Called when the menu is about to be removed.
  /// </summary>
  public override void OnRemoval()
  {
  }

  /// <summary>
  /// Refresh the menu info asking the server again.
  /// </summary>
  private void Refresh()
  {
    LoadingPanel.Show();

    // Request the mission list
    Singleton<Cache>.Instance.UpdateMissionList((response, missions) =>
    {
      LoadingPanel.Hide();
      
      if (response.Status == ResponseStatus.OK)
      {
        RefreshMissionRows(missions);
      }
      else
      {
        Singleton<DefaultDialogManager>.Instance.ShowSimpleDialog(string.Empty,
                                                                  Localisation.UNABLE_TO_CONNECT,
                                                                  Localisation.ACCEPT,
                                                                  delegate
        {
          Singleton<HudController>.Instance.Back();
        }, 
        delegate
        {
          // Go back to the previous menu
          Singleton<HudController>.Instance.Back();
        });
      }
    });
  }

  /// <summary>
  /// Clean up any child objects in the scroll area.
  /// </summary>
  private void CleanUpMissionRows()
  {
    foreach (Transform child in rowContent.transform)
    {
      Destroy(child.gameObject);
    }
  }

  /// <summary>
  /// Update missions list.
  /// </summary>
  /// <param name="missions">Missions list.</param>
  private void RefreshMissionRows(List<Mission> missions)
  {
    CleanUpMissionRows();

    foreach (var mission in missions)
    {
      CreateMissionRow(mission);
    }

    // Up view
    RefreshScrollOffset();
  }

  /// <summary>
  /// Creates a row in the rows view describing a mission.
  /// </summary>
  /// <param name="mission">Mission to describe.</param>
  private void CreateMissionRow(Mission mission)
  {
    // Create the row prefab instance
    GameObject rowInstance = (GameObject)Instantiate(missionRowPrefab, 
                                                     rowContent.transform, 
                                                     false);

    // Inflate the row view
    rowInstance.GetComponent<MissionsRow>().Initialize(mission);
  }

  /// <summary>
  /// Refreshes the scroll view offset - sometimes "Position.y" has a unreal high value 
  /// (such as -2,3), and causes the scene to spring upwards when it tries to "lock" it
  /// into a pre-defined scroll area.
  /// </summary>
  private void RefreshScrollOffset()
  {
    Canvas.ForceUpdateCanvases();

    var scrollRect = rowContent.transform.FindComponentTowardsRoot<ScrollRect>();
    if (scrollRect != null)
    {
      scrollRect.verticalNormalizedPosition = 1f;
    }
  }
}
