/*
 * Opens the inspector-set URL through Application.OpenURL.
 */
using UnityEngine;

public class OpenURLOnEvent : MonoBehaviour
{
	public string URL;

	public void OpenURL()
	{
		Application.OpenURL(URL);
	}
}
