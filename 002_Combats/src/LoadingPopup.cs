/*
 * Drives a modal popup. Show sets the title and body, optionally adds a footer button, and
 * activates the shadow and container. HidePanel hides them and recycles every footer child. Awake
 * prepares each button prefab with CreatePool, so it must run before any AddButton.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingPopup : MonoBehaviour
{
	[Header("Prefabs")]
	public Button RegularButton;
	public Button FacebookButton;

	public RectTransform Footer;

	public Image BackgroundShadow;

	public RectTransform PopupContainer;

	public Text Title;

	public Text Body;

	public Text ButtonText;

	private void Awake()
	{
		BackgroundShadow.gameObject.SetActive(false);
		PopupContainer.gameObject.SetActive(false);
		Footer.gameObject.SetActive(false);
		RegularButton.CreatePool(1);
		FacebookButton.CreatePool(1);
	}

	public void AddButton(string text, Action callbackOnButtonClick = null)
	{
		AddButton(RegularButton, text, callbackOnButtonClick);
	}

	public void AddButton(Button buttonPrefab, string text, Action callbackOnButtonClick = null)
	{
		Footer.gameObject.SetActive(true);
		// The scale is reset to one after spawning under Footer, so every button appears at the
		// footer's own scale.
		Button button = buttonPrefab.Spawn(Footer);
		button.transform.localScale = Vector3.one;
		Text label = button.GetComponentInChildren<Text>();
		if (label != null)
		{
			label.text = text;
		}
		if (callbackOnButtonClick != null)
		{
			// The lambda captures the callback. HidePanel strips it before recycling, so a reused
			// button never fires a previous popup's action.
			button.onClick.AddListener(delegate
			{
				callbackOnButtonClick();
			});
		}
	}

	public void Show(string title, string body, string buttonText = null, Action callbackOnButtonClick = null)
	{
		Title.text = title;
		Body.text = body;
		if (buttonText != null)
		{
			AddButton(buttonText, callbackOnButtonClick);
		}
		ShowPanel();
	}

	public void HidePanel()
	{
		BackgroundShadow.gameObject.SetActive(false);
		PopupContainer.gameObject.SetActive(false);
		// Takes child 0 on each pass: detaching it lowers Footer.childCount, which ends the loop
		// once no children are left.
		while (Footer.childCount > 0)
		{
			Transform child = Footer.GetChild(0);
			Button button = child.GetComponent<Button>();
			if (button != null)
			{
				button.onClick.RemoveAllListeners();
			}
			child.SetParent(null);
			child.Recycle();
		}
	}

	private void ShowPanel()
	{
		BackgroundShadow.gameObject.SetActive(true);
		PopupContainer.gameObject.SetActive(true);
	}
}
