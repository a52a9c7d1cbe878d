/*
 * Sets the sibling Text to the localized string for textId, after Configuration and Cache are both
 * initialized plus a further 3 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : MonoBehaviour
{
	public string textId;

	private IEnumerator Start()
	{
		yield return new WaitUntil(() => Singleton<Configuration>.Instance.IsInitialized && Singleton<Cache>.Instance.IsInitialized);
		// Invoke calls the method by name, so renaming LocalizeTextComponent breaks this call.
		Invoke("LocalizeTextComponent", 3f);
	}

	public void LocalizeTextComponent()
	{
		GetComponent<Text>().text = StringFromId(textId);
	}

	public string StringFromId(string id)
	{
		return Singleton<Configuration>.Instance.Localization.GetText(id);
	}
}
