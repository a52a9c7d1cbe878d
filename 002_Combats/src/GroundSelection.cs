/*
 * Animates the selection highlight under a lot. Show grows it from a tenth of its size to the
 * lot's scale, and Hide shrinks it back.
 */
using UnityEngine;

public class GroundSelection : MonoBehaviour 
{
	public static readonly string GROUND_TWEEN = "GroundTween";

	private float mScale = 1f;

	void Awake()
	{
		iTweenExtensions.Init(gameObject);

		// Starts hidden until the first Show.
		gameObject.SetActive(false);
	}

	public void SetScale(float scale)
	{
		mScale = scale;
	}

	public void Show()
	{			
		gameObject.SetActive(true);

		iTween.StopByName(gameObject, GROUND_TWEEN);

		transform.localScale = Vector3.one * 0.1f;		

		iTweenExtensions.ScaleTo(this.gameObject, Vector3.one * mScale, 0.3f, 0f, EaseType.easeOutBack);
	}

	public void Hide()
	{	
		iTween.StopByName(gameObject, GROUND_TWEEN);

		// When the tween completes, iTween sends OnHideFinish, which deactivates the object.
		iTween.ScaleTo(gameObject, iTween.Hash(
				"scale", Vector3.one * 0.1f,
				"time", 0.3f,
				"easetype", EaseType.easeInBack.ToString(),
				"oncomplete", "OnHideFinish"
			));
	}		

	public void OnHideFinish()
	{
		gameObject.SetActive(false);
	}
}
