/*
 * Shows "+amount" and runs iTween pop, drift and shrink tweens, all timed from one value, then
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceBonusText : MonoBehaviour
{
	void Awake ()
	{
		text = GetComponent <UnityEngine.UI.Text>();
	}
	
	public void SetBonusValue (int amount, float fraction)
	{
		text.text = "+" + amount.ToString();
		// Fraction 0 gives 0.75 seconds; fraction 1 gives 1.5.
		float time = 1.5f * (0.5f * fraction + 0.5f);
		iTween.ScaleFrom(gameObject, Vector3.one * 0.1f, 0.5f * time);
		iTween.MoveTo(gameObject, transform.position + Vector3.up * 0.5f, 3.0f * time);
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", time * 0.5f, "easetype", iTween.EaseType.easeInExpo.ToString(), "delay", time));
		// The shrink starts at time and lasts half of it, so destruction lands just as it ends.
		Destroy(gameObject, time * 1.5f);
	}

	private Text text;
}
