using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission list row.
/// </summary>
class MissionsRow : MonoBehaviour
{
  /// <summary>
  /// Localized MISSION_LEVEL for the "Mission Level X" title.
  /// </summary>
  [Header("Location")]
  public static readonly string MISSION_LEVEL = "400.text.level";

  /// <summary>
  /// Localized String for "Reward" label
  /// </summary>
  public static readonly string MISSION_REWARD = "400.text.reward";

  /// <summary>
  /// Localized String for "Mission State"
  /// </summary>
  public static readonly string MISSION_STATE = "400.text.missionstate";

  /// <summary>
  /// Localized String for "Wait" 
  /// </summary>
  public static readonly string MISSION_WAIT = "400.text.wait";

  /// <summary>
  /// Localized String for "Claim" 
  /// </summary>
  public static readonly string MISSION_CLAIM = "400.text.claim";

  /// <summary>
  /// Missions completed
  /// </summary>
  public static readonly string MISSION_MAXIMUM_LEVEL = "043.text.max.level.reached";

  /// <summary>
  /// UI Text to see mission's level.
  /// </summary>
  [Header("References")]
  public Text LevelText;

  /// <summary>
  /// UI Text to see mission's title.
  /// </summary>
  public Text TitleText;

  /// <summary>
  /// UI Text to see mission's description.
  /// </summary>
  public Text DescriptionText;

  /// <summary>
  /// UI Text to see the reward label text.
  /// </summary>
  public Text RewardLabelText;

  /// <summary>
  /// UI Text to see the reward amount.
  /// </summary>
  public Text RewardAmountText;

  /// <summary>
  /// UI Image to see reward icon.
  /// </summary>
  public Image RewardIcon;

  /// <summary>
  /// UI Text to see the state text.
  /// </summary>
  public Text StateLabelText;

  /// <summary>
  /// Mission's progress bar.
  /// </summary>
  public BarController StateBarController;

  /// <summary>
  /// UI Button to claim mission's reward.
  /// </summary>
  public Button ClaimRewardButton;

  /// <summary>
  /// Button text.
  /// </summary>
  public Text ClaimRewardButtonText;

  /// <summary>
  /// Content holding reward info controls.
  /// </summary>
  public RectTransform RewardInfoContainer;

  /// <summary>
  /// Content holding "Mission Completed" controls.
  /// </summary>
  public RectTransform MissionCompletedContainer;

  /// <summary>
  /// Shield icon.
  /// </summary>
  [Header("Prefabs")]
  public Sprite ShieldIcon;

  /// <summary>
  /// Gold icon.
  /// </summary>
  public Sprite GoldIcon;

  /// <summary>
  /// Current mission to show.
  /// </summary>
  private Mission mission;

  /// <summary>
  /// Update the row with a given mission model.
  /// </summary>
  /// <param name="mission">Mission to display.</param>
  public void Initialize(Mission mission)
  {
    this.mission = mission;

    LevelText.text = Singleton<Configuration>.Instance.Localization.GetText(MISSION_LEVEL) + " " + mission.MissionLevel;

    TitleText.text = mission.Title;

    DescriptionText.text = mission.Description;

    if (!mission.HasBeenClaimed)
    {
      RewardInfoContainer.gameObject.SetActive(true);

      RewardLabelText.text = Singleton<Configuration>.Instance.Localization.GetText(MISSION_REWARD);

      RewardAmountText.text = mission.RewardQuantity.ToString();

      RewardIcon.gameObject.SetActive(true);

      switch(mission.RewardType)
      {
        case Resource.Gold:
          RewardIcon.sprite = GoldIcon;
          break;
        case Resource.Shields:
          RewardIcon.sprite = ShieldIcon;
          break;
        default:
          break;
      }
    }
    else
    {
      RewardInfoContainer.gameObject.SetActive(false);
    }

    if (mission.CanBeClaimed && !mission.HasBeenClaimed)
    {
      StateBarController.gameObject.SetActive(false);

      StateLabelText.gameObject.SetActive(false);

      ClaimRewardButtonText.text = Singleton<Configuration>.Instance.Localization.GetText(MISSION_CLAIM);
      ClaimRewardButton.gameObject.SetActive(true);

      ClaimRewardButton.onClick.RemoveAllListeners();
      ClaimRewardButton.onClick.AddListener(delegate
      {
        ClaimReward();
      });
    }
    else if (mission.CanBeClaimed && mission.HasBeenClaimed)
    {
      ClaimRewardButton.gameObject.SetActive(false);
      StateLabelText.gameObject.SetActive(false);
      StateBarController.gameObject.SetActive(false);
      MissionCompletedContainer.gameObject.SetActive(true);
    }
    else
    {
      ClaimRewardButton.gameObject.SetActive(false);

      StateLabelText.gameObject.SetActive(true);
      StateLabelText.text = Singleton<Configuration>.Instance.Localization.GetText(MISSION_STATE);

      StateBarController.gameObject.SetActive(true);

      StateBarController.MaximumValue = mission.Objective;
      StateBarController.BarValue = mission.Progress;
      StateBarController.innerText.text = mission.Progress + " / " + mission.Objective;
    }
  }

  /// <summary>
  /// Claim the reward from the current mission.
  /// </summary>
  protected void ClaimReward()
  {
    Singleton<HudController>.Instance.Blocker.Show(Singleton<Configuration>.Instance.Localization.GetText(MISSION_WAIT), false);

    Singleton<Cache>.Instance.GetMissionReward(mission.ID, delegate (BackendResponse response, Mission newMission) 
    {
      Singleton<HudController>.Instance.Blocker.Hide(false);

      if (response.Status == ResponseStatus.OK)
      {
        // Display reward effect
        DisplayResourceEffect(mission.RewardQuantity);

        if (newMission.Objective == 0 && string.IsNullOrEmpty(newMission.Description))
        {
          // Destroy completed mission and leave
          DestroyObject(this.gameObject);
        }
        else
        {
          Initialize(newMission);
        }
      }
      else
      {
        Debug.LogError("Error claiming mission reward (" + mission.ID + ")");
      }
    });
  }

  /// <summary>
  /// Spawns a resource effect that flies to the target.
  /// </summary>
  private void DisplayResourceEffect(int amount = 10)
  {
    if (mission.RewardType == Resource.Gold)
    {
      Singleton<Effects>.Instance.SpawnGoldEffect(RewardIcon.transform.position, amount);
    }

    if (mission.RewardType == Resource.Shields)
    {
      Singleton<Effects>.Instance.SpawnShieldsEffect(RewardIcon.transform.position, amount);
    }
  }
}
