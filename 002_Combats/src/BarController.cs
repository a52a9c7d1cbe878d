/*
 * Drives a slider and an optional text label from an integer value and a maximum. Setting BarValue
 * either writes the value at once, clamped to the maximum on the slider, or starts a named iTween.
 * That tween calls UpdateBarValue on each update, which feeds floored integers back into the
 * immediate path. Init configures the slider and looks up the label, and runs from Awake or from
 * the first HasSlider call.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries the bar's value and its maximum, in that order.
/// </summary>
[System.Serializable]
public class OnValueChangeEvent : UnityEngine.Events.UnityEvent<int, int> { }

[System.Serializable]
public class BarController : MonoBehaviour {
    private static readonly float FILL_TIME = 2.5f;
    private static readonly string TWEEN_NAME = "UpdateBar";

    public Slider barSlider;
    public Text innerText;
    public bool AnimateOnValueUpdate = true;
    public bool barValueAsInnerText = true;
    public OnValueChangeEvent onValueChange = new OnValueChangeEvent();

    private bool mInitialized;

    private int mMaximumValue = 100000;
    private int mBarValue = 40;
    private int mLastValue = -1;

    public int MaximumValue {
        get {
            return mMaximumValue;
        }
        set {
            mMaximumValue = value;
            if (HasSlider()) {
                barSlider.maxValue = value;
            }
        }
    }

    public int BarValue {
        get {
            return mBarValue;
        }
        set {
            SetBarValue(value);
        }
    }

    void Awake() {
        if (!mInitialized) {
            Init();
        }
    }

    void Init() {
        if(barSlider != null) {
            barSlider.wholeNumbers = true;
            barSlider.maxValue = mMaximumValue;
            barSlider.value = mBarValue;
        }

        if(barValueAsInnerText) {
            if(innerText == null) {
                innerText = GetComponentInChildren<Text>();
            }

            if (innerText == null) {
                Debug.LogError("Text component required but not found!", this);
            }
        }
        
        gameObject.Init();

        mInitialized = true;
    }

    /// <summary>
    /// Running Init here means setting MaximumValue or BarValue before Awake still configures the
    /// slider first.
    /// </summary>
    bool HasSlider() {
        if (!mInitialized) {
            Init();
        }

        return barSlider != null;
    }

    void SetBarValue(int value, bool animate = true) {
        if (AnimateOnValueUpdate && animate) {
            AnimateValueChange(value);
        } else {
            if (barValueAsInnerText) {
                innerText.text = value.ToString();
            }

            if (HasSlider()) {
                // The clamp applies only when a slider exists; without one, mBarValue stores the
                // value as given.
                if (value > mMaximumValue) {
                    value = mMaximumValue;
                }

                if (barSlider.value != value) {
                    PlayBarAnimationFX();
                    PlayBarSound();
                }
                barSlider.value = value;
                mBarValue = value;
            } else {
                if(mBarValue != value) {
                    PlayBarAnimationFX();
                    PlayBarSound();
                }

                mBarValue = value;
            }
        }
        // Raised on both paths: once with the target value when an animation starts, and again for
        // each tween step through the immediate call.
        onValueChange.Invoke(value, mMaximumValue);
    }

    /// <summary>
    /// The maximum is set first, so the clamp and the slider range use the new one, and the value
    /// is then written without animation.
    /// </summary>
    public void SetBarValue(int value, int max) {
        MaximumValue = max;
        SetBarValue(value, false);
    }

    void AnimateValueChange(int value) {
        // Stopping the named tween first lets a new target replace a running animation instead of
        // running alongside it.
        iTween.StopByName(gameObject, TWEEN_NAME);

        // The duration scales with the share of the range crossed: going from 40 to 50040 with a
        // maximum of 100000 gives 0.5, so the tween lasts 2.5 × 0.5 = 1.25 seconds.
        float time = (float)Mathf.Abs(value - BarValue) / MaximumValue;

        iTween.ValueTo(gameObject, iTween.Hash("from", (float)BarValue,
            "to", (float)(value), "name", TWEEN_NAME,"time", FILL_TIME * time,
            "easetype", EaseType.easeInOutCubic.ToString(), "onupdate", "UpdateBarValue"));
    }

    void UpdateBarValue(float value) {
        // Flooring turns the tween's floats into whole steps, which matches the slider's
        // wholeNumbers setting.
        int intValue = Mathf.FloorToInt(value);
        if (intValue != mLastValue) {
            SetBarValue(intValue, false);
        }
    }

    void PlayBarAnimationFX() {
    }

    void PlayBarSound() {
    }

}
