/*
 * Schedules LocalizeTextComponent three seconds after Start, and exposes StringFromId, which
 * returns the Configuration localization text for an id.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizeComplexText : MonoBehaviour
{
	public string complexText;

	public List<string> listOfIds;

	public List<Dictionary<string, string>> listOfDictionary;

	private void Start()
	{
		Invoke("LocalizeTextComponent", 3f);
	}

	public void LocalizeTextComponent()
	{
	}

	public string StringFromId(string id)
	{
		return Singleton<Configuration>.Instance.Localization.GetText(id);
	}
}
