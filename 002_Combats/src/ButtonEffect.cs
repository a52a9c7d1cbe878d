/*
 * Plays a click sound and a scale punch when a Button or Toggle on the same object is used, and
 * runs that control's own handlers only after the effect. Start replaces the control's event with
 * one that calls this script, and keeps the old event so ExecuteButtonActions can invoke it later.
 * A Button takes priority; the Toggle is only hooked when no Button is found.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonEffect : MonoBehaviour
{
	/// <summary>
	/// When set, the stored handlers run at once instead of partway through the punch.
	/// </summary>
	public bool runBeforeTween;

	Button button;
	Toggle toggle;

	Button.ButtonClickedEvent onClickButton;
	Toggle.ToggleEvent onToggle;

	bool mToggleValue;
	
	void Awake() {
		iTweenExtensions.Init(gameObject);
	}
	
	void Start () {
		button = GetComponent<Button>();
		toggle = GetComponent<Toggle>();

		if(button != null) {
			onClickButton = button.onClick;
			// Only listeners already on the event at Start are deferred; anything added to
			// button.onClick later joins the new event and runs immediately.
			button.onClick = new Button.ButtonClickedEvent();
			button.onClick.AddListener(PlayEffectForButton);
		}
		else if(toggle != null) {
			onToggle = toggle.onValueChanged;
			toggle.onValueChanged = new Toggle.ToggleEvent();
			toggle.onValueChanged.AddListener(PlayEffectForToggle);
		}
	}

	void PlayEffectForButton() {
		TweenButton();
	}

	void PlayEffectForToggle(bool newValue) {
		mToggleValue = newValue;

		if(newValue) {
			TweenButton();
		}
		else {
			ExecuteButtonActions();
		}
	}

	void TweenButton() {
		Singleton<SoundManager>.Instance.PlaySoundByName("Click2");

		float time = 0.333f;
		iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.5f, "time", time));
		// The default delay is 0.333 × 0.75 ≈ 0.25 s. Invoke finds ExecuteButtonActions by its
		// string name, so renaming that method stops the stored handlers from running.
		Invoke("ExecuteButtonActions", runBeforeTween ? 0f : time * 0.75f);
	}

	void ExecuteButtonActions() {
		if(button != null) {
			onClickButton.Invoke();
		}

		if(toggle != null) {
			onToggle.Invoke(mToggleValue);
		}
	}

}
