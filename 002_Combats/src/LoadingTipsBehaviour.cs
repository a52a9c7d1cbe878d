/*
 * Shows one random localized tip once the localization service and the cached user both exist.
 * LoadTips re-registers itself on the OnInitialized of whichever service is still missing, so it
 * may run several times before ReloadTip fills the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingTipsBehaviour : MonoBehaviour
{
	public GameObject tipPanel;

	public Text tipText;

	public string tipsCountId = "tips.count";

	public string tipIdPrefix = "tips.text.";

	private void Start()
	{
		LoadTips();
	}

	private bool CheckConfigurationLocalizationService()
	{
		if (Singleton<Configuration>.Instance && Singleton<Configuration>.Instance.Localization != null)
		{
			return true;
		}
		return false;
	}

	private bool CheckCacheUserService()
	{
		if (Singleton<Cache>.Instance && Singleton<Cache>.Instance.User != null)
		{
			return true;
		}
		return false;
	}

	private void LoadTips()
	{
		if (!CheckConfigurationLocalizationService())
		{
			Singleton<Configuration>.Instance.OnInitialized.AddListener(LoadTips);
		}
		else if (!CheckCacheUserService())
		{
			Singleton<Cache>.Instance.OnInitialized.AddListener(LoadTips);
		}
		else
		{
			ReloadTip();
		}
	}

	private void ReloadTip()
	{
		uint result = 0u;
		// The tip count comes from the localization table. A missing or non-numeric value leaves
		// it at 0, and the panel is left untouched.
		uint.TryParse(Singleton<Configuration>.Instance.Localization.GetText(tipsCountId), out result);
		if (result > 0)
		{
			tipText.text = Singleton<Configuration>.Instance.Localization.GetText(tipIdPrefix + GetRandomTipId(result));
			tipPanel.SetActive(true);
		}
	}

	private string GetRandomTipId(uint tipsCount)
	{
		// The float range is inclusive at both ends and is rounded, then padded to two digits.
		// With 12 tips, a draw of 7.4 gives "07", so the key becomes tips.text.07.
		return Mathf.RoundToInt(Random.Range(1f, tipsCount)).ToString().PadLeft(2, '0');
	}
}
