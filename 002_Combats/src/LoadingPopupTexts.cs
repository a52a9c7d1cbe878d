/*
 * Serializable title, message and button strings for a loading popup.
 */
using UnityEngine;

[System.Serializable]
public struct LoadingPopupTexts
{
	public string Title;

	public string Message;

	public string Button;
}
