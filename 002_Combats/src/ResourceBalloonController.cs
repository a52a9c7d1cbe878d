/*
 * Shows a tappable resource balloon that pops in and out with iTween and reports touches. Awake
 * caches the balloon's Graphic, CanvasGroup and starting scale, and looks up one HudEventManager
 * shared by all instances. Each enable stretches the balloon and tweens width and height back to
 * the cached scale. Remove disables input, doubles the scale, fades alpha and calls Recycle when
 * the scale tween completes. SetIcon picks a sprite for a resource from the inspector list, and
 * OnTouch passes this balloon to OnBalloonTouch listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResourceBalloonController : MonoBehaviour {
	public BallonEvent			OnBalloonTouch;
	
	// References
	public GameObject		resourceBonusText;
	public List<ResourceVisualData>	resourceVisualData;
	public Image				resourceImage;

	// Balloon
	public Transform			Balloon;
	private Vector3				mBalloonOriginalLocalPosition;
	private float				mOriginalWidth;
	private float				mOriginalHeight;
	private Graphic				mBalloonGraphic;
	private CanvasGroup			mBalloonCanvasGroup;

	// Appearing settings
	[Header("Appearing")]
	public float				appearingWidthFactor = 1.4f;
	public float				appearingHeightFactor = 0.6f;				
	public EaseType				appearingEasing;
	public float				appearingTime = 0.6f;

	// Disappearing settings
	[Header("Disappearing")]
	public float				disappearingTime = 0.5f;
	public EaseType				disappearingEasing;

	/// <summary>
	/// Static, so the scene search in Awake runs only until one instance has found a manager; later
	/// balloons reuse it.
	/// </summary>
	private static HudEventManager hudManager;

	void	Awake()
	{
		mBalloonOriginalLocalPosition = Balloon.transform.localPosition;
		mBalloonGraphic = Balloon.GetComponent<Graphic> ();
		// The object must carry a CanvasGroup, because OnEnable and Remove use it without a null
		// check.
		mBalloonCanvasGroup = GetComponent<CanvasGroup> ();

		iTweenExtensions.Init (this.gameObject);
		iTweenExtensions.Init (Balloon.gameObject);

		mOriginalWidth = Balloon.transform.localScale.x;
		mOriginalHeight = Balloon.transform.localScale.y;

		if (hudManager == null) 
		{
			hudManager = FindObjectOfType<HudEventManager> ();
		}
	}

	void	OnEnable()
	{
		// Input is re-enabled on every show because Remove turns it off before the object is
		// recycled.
		mBalloonGraphic.raycastTarget = true;

		Vector3	auxScale = Balloon.transform.localScale;

		auxScale.x = mOriginalWidth * appearingWidthFactor;
		auxScale.y = mOriginalHeight * appearingHeightFactor;

		Balloon.transform.localScale = auxScale;

		// Both axis tweens share time and easing; with the defaults and scale 1, the balloon goes
		// from 1.4 × 0.6 to 1 × 1 in 0.6 s.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", auxScale.x,
													  "to", mOriginalWidth,
													  "time", appearingTime,
													  "easetype", appearingEasing.ToString (),
													  "onupdate", "UpdateWidth"));

		iTween.ValueTo (this.gameObject, iTween.Hash ("from", auxScale.y,
													  "to", mOriginalHeight,
													  "time", appearingTime,
													  "easetype", appearingEasing.ToString (),
													  "onupdate", "UpdateHeight"));
		mBalloonCanvasGroup.alpha = 1.0f;
		mBalloonCanvasGroup.blocksRaycasts = true;
	}

	public	void	OnTouch ()
	{
		// OnBalloonTouch is a public field that may be unassigned, so it is checked before
		// listeners get this balloon.
		if (OnBalloonTouch != null) 
		{
			OnBalloonTouch.Invoke (this);
		}
	}

	public	void	SetIcon (Resource resource)
	{
		// Find returns the first entry for the resource, or null when the list has no entry for
		// it.
		ResourceVisualData	data = resourceVisualData.Find (x => x.resource == resource);
		Color				auxColor = resourceImage.color;

		if (data != null) 
		{
			resourceImage.overrideSprite = data.sprite;
			auxColor.a = 1.0f;
		} 
		else 
		{
			// With no matching entry, the image is made fully transparent and keeps its previous
			// sprite hidden.
			auxColor.a = 0.0f;
		}

		resourceImage.color = auxColor;
	}

	public	void	Remove()
	{
		mBalloonGraphic.raycastTarget = false;
		mBalloonCanvasGroup.blocksRaycasts = false;

		// Scale runs 0.1 s longer than the fade, so the recycle in oncomplete comes after alpha
		// reaches 0; the defaults give 0.5 s and 0.6 s.
		iTween.ValueTo (this.gameObject, iTween.Hash ("from", new Vector3 (mOriginalWidth, mOriginalHeight, 1.0f),
													  "to", new Vector3 (2.0f * mOriginalWidth, 2.0f * mOriginalHeight, 1.0f),
													  "time", disappearingTime + 0.1f,
													  "easetype", disappearingEasing.ToString (),
													  "onupdate", "UpdateBalloonScale",
													  "oncomplete", "OnDissapearComplete"));

		iTween.ValueTo (this.gameObject, iTween.Hash ("from", 1.0f,
													  "to", 0,
													  "time", disappearingTime,
													  "easetype", disappearingEasing.ToString (),
													  "onupdate", "UpdateBalloonAlpha"));
	}

	private void OnDissapearComplete ()
	{
		this.Recycle<ResourceBalloonController> ();
	}

	private	void	UpdateBalloonScale (Vector3 value)
	{
		Balloon.transform.localScale = value;
	}

	private	void	UpdateBalloonAlpha (float value)
	{
		mBalloonCanvasGroup.alpha = value;
	}

	private	void	UpdateWidth (float value)
	{
		// Only one axis is written, so the width and height tweens running together don't
		// overwrite each other.
		Vector3	auxScale = Balloon.transform.localScale;
		auxScale.x = value;
		Balloon.transform.localScale = auxScale;
	}

	private	void	UpdateHeight (float value)
	{
		Vector3	auxScale = Balloon.transform.localScale;
		auxScale.y = value;
		Balloon.transform.localScale = auxScale;
	}
}
