/*
 * Controls one progress row made of a title, an optional icon and a bar driven by a BarController,
 * with extra bars stacked behind the main fill. Setup sets the title and the bar value, and one
 * overload replaces the bar's own value text with custom text. Disabling hides the icon, turns
 * value text back on and removes the extra bars.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressEntryController : MonoBehaviour 
{
	public Image icon;
	public Text title;

	[Header("Progress Bar")]
	public BarController progressBarController;
	public Image foregroundBarImage;
	public Image backgroundBarImage;

	void Awake () 
	{
		if (icon != null) {
			icon.gameObject.SetActive (false);
		}
	}

	void OnDisable () {
		Dispose ();
	}

	public void Setup (string title, int maxValue, int value)
	{
		this.title.text = title;
		progressBarController.SetBarValue (value, maxValue);
	}

	public void Setup (string title, string barText, int maxValue, int value)
	{
		this.title.text = title;
		progressBarController.barValueAsInnerText = false;
		progressBarController.innerText.text = barText;
		progressBarController.SetBarValue (value, maxValue);
	}

	public void SetIcon(Sprite newIcon)
	{
		if (newIcon != null) {
			icon.gameObject.SetActive (true);
			icon.overrideSprite = newIcon;
		}
	}

	public void SetProgressBarColors(Color foreground, Color background)
	{
		foregroundBarImage.color = foreground;
		backgroundBarImage.color = background;
	}

	public void AdditionalBar(Color color, int maxValue, int value)
	{
		// Clones the main fill, drives the clone with its own whole-number Slider and moves it to
		// first sibling so it draws behind existing bars.
		Image newBar = Instantiate (foregroundBarImage);
		newBar.transform.SetParent (foregroundBarImage.transform.parent);
		newBar.color = color;

		Slider barValue = newBar.gameObject.AddComponent<Slider> ();
		barValue.wholeNumbers = true;
		barValue.fillRect = newBar.GetComponent<RectTransform>();
		barValue.minValue = 0;
		barValue.maxValue = maxValue;
		barValue.value = value;
		newBar.transform.SetAsFirstSibling ();
	}

	private void Dispose()
	{
		if (icon != null)
		{
			icon.gameObject.SetActive (false);
			icon.overrideSprite = null;
		}

		if (progressBarController != null)
		{
			progressBarController.barValueAsInnerText = true;
		}

		if (foregroundBarImage != null) 
		{
			// Extra bars are placed first, so with the main fill last, removing child 0 until one
			// child remains leaves only the main fill.
			while (foregroundBarImage.transform.parent.childCount > 1) 
			{
				Transform child = foregroundBarImage.transform.parent.GetChild (0);
				// Destroy is deferred to the end of the frame, so detaching the child first is
				// what lowers childCount and ends the loop.
				child.SetParent (null);
				Destroy (child.gameObject);
			}
		}
	}
}
