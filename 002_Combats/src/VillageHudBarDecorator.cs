/*
 * Highlights a HUD bar when it is full. On reaching its maximum, particles switch on and the icon
 * pulses on a repeating timer; dropping below the maximum stops both. mIsMaxValue remembers the
 * last state, so only transitions start or stop the timer.
 */
using UnityEngine;

public class VillageHudBarDecorator : MonoBehaviour 
{
    public float intervalTime = 3.0f;
    public float iconAnimationTime = 2.0f;
    public float iconMaxAnimationScale = 1.3f;

    private GameObject mIcon;
    private GameObject mParticles;
    private bool mIsMaxValue;

	private void Awake () 
	{
        // Expects children named Icon and Particles under this object.
        mIcon = transform.FindChild("Icon").gameObject;
        mParticles = transform.FindChild("Particles").gameObject;
	}

	public void OnBarChangeValue(int value, int maxValue)
	{
		bool isMaxValue = value >= maxValue;

        if (!mIsMaxValue && isMaxValue)
        {
            // The first pulse comes after one second, then one every intervalTime seconds (3 by
            // default).
            InvokeRepeating("AnimateIconIn", 1.0f, intervalTime);
            mParticles.SetActive(true);

            mIsMaxValue = true;
        }
        else if (mIsMaxValue && !isMaxValue)
        {
			CancelInvoke("AnimateIconIn");
			mParticles.SetActive(false);

			mIsMaxValue = false;
		}
	}
        
    private void AnimateIconIn()
    {
        // Skips the pulse if the bar is no longer full.
        if(!mIsMaxValue)
        {
            return;
        }
            
        // iTween calls UpdateIconAnimation by name on each step and AnimateIconOut when done. With
        // the defaults, the icon grows from 1.0 to 1.3 over 1 s and shrinks back over another 1 s.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1.0f, "to", this.iconMaxAnimationScale, "time", this.iconAnimationTime / 2.0f, "easetype", EaseType.easeInOutCubic.ToString(), "onupdate", "UpdateIconAnimation", "oncomplete", "AnimateIconOut"));
    }

    private void AnimateIconOut()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", this.iconMaxAnimationScale, "to", 1.0f, "time", this.iconAnimationTime / 2.0f, "easetype", EaseType.easeInOutCubic.ToString(), "onupdate", "UpdateIconAnimation"));
    }

    private void UpdateIconAnimation(float value)
    {
        mIcon.transform.localScale = new Vector3(value, value, value);
    }
}
