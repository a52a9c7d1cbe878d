/*
 * Wraps a UI button so it swaps its image between three sprites by ButtonType, plays a press
 * animation and a click sound, and forwards clicks to its own OnClick event. Awake wires the
 * Button's click and adds PointerDown, PointerUp and PointerExit entries to the EventTrigger.
 * Pointer down shrinks the object to 0.9 scale, and up or exit springs it back to 1, all under one
 * named tween so each new animation stops the previous one. Disabling clears OnClick listeners and
 * the override sprite, so callers must add listeners and set the type again after re-enabling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace FootballImperivm.UI{
	[RequireComponent(typeof(Button), typeof(EventTrigger))]
	public class RichButton : MonoBehaviour
	{
		private static readonly string TWEEN_NAME = "buttonAnimation";

		[Header("ButtonSprites")]
	    public Sprite positiveSprite;
	    public Sprite neutralSprite;
	    public Sprite negativeSprite;

		[Header("Sound")]
		public AudioClip clickSound;

	    [Header("References")]
	    public Button button;
	    public Text defaultText;

		public UnityEvent OnClick = new UnityEvent();

		private Image buttonImage;
		private EventTrigger eventTrigger;
		private bool isBeingPushed;

	    public string DefaultText
	    {
	        // Without a Text reference, reads give an empty string and writes are ignored.
	        get { return defaultText != null ? defaultText.text : string.Empty; }
	        set
	        {
	            if (defaultText != null)
	            {
	                defaultText.text = value;
	            }
	        }
	    }

	    /// <summary>
	    /// This property is write-only, and the sprite is ignored if it is set before Awake has
	    /// found the Image.
	    /// </summary>
	    public ButtonType ButtonType { set { SetButtonType(value); } }

	    void Awake()
		{
	        InitOnAwake();
	    }

	    /// <summary>
	    /// Unity calls Reset in the editor when the component is added or reset, filling the
	    /// references from this object and its children.
	    /// </summary>
	    protected virtual void Reset () {
	        button = GetComponent<Button>();
	        defaultText = GetComponentInChildren<Text>();
	    }	

		void OnDisable ()
		{
			Dispose ();
		}

		public virtual void Dispose()
		{
			OnClick.RemoveAllListeners ();
			if (buttonImage != null) 
			{
				buttonImage.overrideSprite = null;
			}
		}

		protected virtual void InitOnAwake()
		{
			iTweenExtensions.Init (gameObject);

			buttonImage = GetComponent<Image> ();

			eventTrigger = GetComponent<EventTrigger> ();
			if (eventTrigger == null) {
				eventTrigger = gameObject.AddComponent<EventTrigger> ();
			}

			InitializeEventTrigger (eventTrigger);

			button.onClick.AddListener (OnButtonClick);
		}

		protected virtual void SetButtonType(ButtonType type)
		{
			if (buttonImage != null) 
			{
				Sprite sprite;
				switch (type) 
				{
				    case ButtonType.Positive:
				        sprite = positiveSprite;
				        break;
				    // Neutral and any other value fall through to the neutral sprite.
				    default:
				        sprite = neutralSprite;
				        break;
				    case ButtonType.Negative:
				        sprite = negativeSprite;
				        break;
				}
				buttonImage.overrideSprite = sprite;
			}
		}

		protected virtual void InitializeEventTrigger(EventTrigger trigger)
		{
			EventTrigger.Entry entry_PointerDown = new EventTrigger.Entry();
			entry_PointerDown.eventID = EventTriggerType.PointerDown;
			entry_PointerDown.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
			trigger.triggers.Add(entry_PointerDown);

			EventTrigger.Entry entry_PointerUp = new EventTrigger.Entry();
			entry_PointerUp.eventID = EventTriggerType.PointerUp;
			entry_PointerUp.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
			trigger.triggers.Add(entry_PointerUp);

			EventTrigger.Entry entry_PointerExit = new EventTrigger.Entry();
			entry_PointerExit.eventID = EventTriggerType.PointerExit;
			entry_PointerExit.callback.AddListener((data) => { OnPointerExit((PointerEventData)data); });
			trigger.triggers.Add(entry_PointerExit);
		}

		private void OnPointerDown(PointerEventData data)
		{
			isBeingPushed = true;
			iTween.StopByName (gameObject, TWEEN_NAME);
			// Stopping the named tween and resetting the scale makes every press start from full
			// size, even in the middle of a release.
			transform.localScale = Vector3.one;

			iTween.ScaleTo (gameObject, iTween.Hash(
				"name", TWEEN_NAME, 
				"scale", Vector3.one * 0.9f,
				"time", 0.1f,
				"easetype", EaseType.easeOutSine.ToString()
			));
		}

		private void OnPointerUp(PointerEventData data)
		{
			// The flag keeps a release that follows an exit from replaying the spring-back.
			if (isBeingPushed) 
			{
				isBeingPushed = false;

				iTween.StopByName (gameObject, TWEEN_NAME);
				// Starting from 0.9 makes an interrupted press still spring back fully, going from
				// 0.9 to 1 over 0.2 s with elastic easing.
				transform.localScale = Vector3.one * 0.9f;

				iTween.ScaleTo (gameObject, iTween.Hash(
					"name", TWEEN_NAME, 
					"scale", Vector3.one,
					"time", 0.2f,
					"easetype", EaseType.easeOutElastic.ToString()
				));
			}
		}

		private void OnPointerExit(PointerEventData data)
		{
			if (isBeingPushed) 
			{
				OnPointerUp (data);
			}
		}

		private void OnButtonClick()
		{
			if (clickSound != null) 
			{
				iTween.Stab (gameObject, clickSound, 0);
			}

			if (OnClick != null) {
				OnClick.Invoke ();
			}
		}
	}
}
