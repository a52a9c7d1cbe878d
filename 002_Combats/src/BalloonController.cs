/*
 * Animates a UI balloon in and out with iTween. Each enable sets the balloon to a stretched scale
 * and tweens width and height separately back to the scale captured in Awake. Remove doubles the
 * scale while fading the CanvasGroup to transparent, then calls Recycle when the scale tween
 * completes. iTween calls the private Update methods by their names given as strings, so renaming
 * one stops that animation.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake reads the CanvasGroup from this object, and this attribute guarantees that one exists.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BalloonController : MonoBehaviour {
    #region Public  properties
    public Transform Balloon;

    [Header("References")]
    public Text Occupation;
    [Header("Settings")]
    public bool RaycastTarget;
    #endregion

    #region Private properties
    /// <summary>
    /// Scale x and y captured in Awake before any tween runs; every appear and disappear tween
    /// starts from or returns to these values.
    /// </summary>
    protected float				mOriginalWidth;
	protected float				mOriginalHeight;
	protected Graphic			mBalloonGraphic;
	protected CanvasGroup		mBalloonCanvasGroup;
    #endregion


    #region Appearing settings
    [Header("Appearing")]
	public float				appearingWidthFactor = 1.4f;
	public float				appearingHeightFactor = 0.6f;
	public EaseType				appearingEasing = EaseType.easeInOutBack;
	public float				appearingTime = 0.6f;
    #endregion

    #region Disappearing settings
    [Header("Disappearing")]
	public float				disappearingTime = 0.5f;
	public EaseType				disappearingEasing = EaseType.easeInOutSine;
    #endregion

    void	Awake()
	{
		mBalloonGraphic = Balloon.GetComponent<Graphic> ();
		mBalloonCanvasGroup = GetComponent<CanvasGroup> ();

		iTweenExtensions.Init (this.gameObject);
		iTweenExtensions.Init (Balloon.gameObject);

		mOriginalWidth = Balloon.transform.localScale.x;
		mOriginalHeight = Balloon.transform.localScale.y;
	}

	void	OnEnable()
	{
		mBalloonGraphic.raycastTarget = RaycastTarget;

		Vector3	auxScale = Balloon.transform.localScale;

		auxScale.x = mOriginalWidth * appearingWidthFactor;
		auxScale.y = mOriginalHeight * appearingHeightFactor;

		Balloon.transform.localScale = auxScale;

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
		// Alpha is reset because Remove leaves it at 0 before the object is recycled and can be
		// enabled again.
		mBalloonCanvasGroup.alpha = 1.0f;
		mBalloonCanvasGroup.blocksRaycasts = RaycastTarget;
	}

	public void	Remove()
	{
		mBalloonGraphic.raycastTarget = false;
		mBalloonCanvasGroup.blocksRaycasts = false;

		// The scale tween runs 0.1 s longer than the fade, so its oncomplete recycles the object
		// only after alpha reaches 0: with the 0.5 s default, the fade ends at 0.5 s and recycling
		// happens at 0.6 s.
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

	protected void OnDissapearComplete ()
	{
		this.Recycle<BalloonController> ();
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
		// Only x is replaced, so the height tween running at the same time keeps its own axis.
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
