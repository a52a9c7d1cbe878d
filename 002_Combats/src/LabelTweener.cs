/*
 * Tweens a UI Text's color or font size through a temporary component. Each extension-method call
 * adds a new LabelTweener, iTween drives it by message name, and the component destroys itself
 * when the tween completes.
 */
using UnityEngine;
using UnityEngine.UI;


public class LabelTweener : MonoBehaviour
{
	private Text label;

	private int mLastFontSize;

	void Awake()
	{
		label = GetComponent<Text>();
		iTweenExtensions.Init(gameObject);
	}

	public void ColorTo(Color color, float time)
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", label.color,
											   "to",   color, 
											   "time", time, 
											   "onupdate", "UpdateColor",
											   "oncomplete", "Remove"));
	}

	public void FontSizeTo(int size, float time)
	{
		// Seeds the last size so UpdateFontSize writes only when the floored value changes. For
		// example, a 20-to-30 tween reporting 24.7 sets size 24 once, not on every update.
		mLastFontSize   = label.fontSize;
		iTween.ValueTo(gameObject, iTween.Hash("from", label.fontSize,
		                                       "to",   size, 
		                                       "time", time, 
		                                       "onupdate", "UpdateFontSize",
		                                       "oncomplete", "Remove"));
	}

	private void UpdateColor(Color color)
	{
		label.color = color;
	}

	private void UpdateFontSize(float size)
	{
		int fontSize = Mathf.FloorToInt(size);

		if (fontSize != mLastFontSize)
		{
			mLastFontSize = fontSize;
			label.fontSize = mLastFontSize;
		}
	}

	void Remove()
	{
		Destroy(this);
	}
}

public static class TextTweenerExtensions
{
	public static void ColorTo(this Text text, Color color, float time)
	{
		var tweener = text.gameObject.AddComponent<LabelTweener>();
		tweener.ColorTo(color, time);
	}

	public static void FontSizeTo(this Text text, int size, float time)
	{
		var tweener = text.gameObject.AddComponent<LabelTweener>();
		tweener.FontSizeTo(size, time);
	}
}
