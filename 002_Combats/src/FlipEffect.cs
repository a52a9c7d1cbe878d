/*
 * Rotates the object about y by Degrees with an iTween value tween and fires OnDegreesPassed once
 * when the angle passes the notify point. Calls to Flip are ignored until the running tween
 * completes.
 */
using UnityEngine;
using UnityEngine.Events;

public class FlipEffect : MonoBehaviour
{
	public float Degrees = 180f;
	public float FlipTime = 0.7f;
	public EaseType RotationEasing = EaseType.easeOutQuart;
	public float NotifyOnDeegresPassed = 90f;
	public bool FakeFlip = true;

	public UnityEvent OnDegreesPassed = new UnityEvent();

	float mTargetDegrees;
	float mDegreesToNotify;
	bool mFlipping;
	bool mSwapped;

	public void Flip() {
		if(!mFlipping) {
			mFlipping = true;
			mSwapped = false;
			
			float currentValue = transform.eulerAngles.y;
			mDegreesToNotify = currentValue + NotifyOnDeegresPassed;
			mTargetDegrees = currentValue + Degrees;
			
			iTween.ValueTo(gameObject, iTween.Hash("from", currentValue, "to", mTargetDegrees, "time", FlipTime, "onupdate", "UpdateRotation", "oncomplete", "RotationComplete", "easetype", RotationEasing.ToString()));
		}
	}
	
	void UpdateRotation(float value) {
		float rotationValue = value;
		
		if(value >= mDegreesToNotify) {
			if(!mSwapped) {
				if(OnDegreesPassed != null) {
					OnDegreesPassed.Invoke();
				}

				mSwapped = true;
			}

			if(FakeFlip) {
				// With the defaults and a start of 0, the event fires at 90°. The angle then
				// mirrors back: at 120 the object shows 60, and it ends at 180 − 180 = 0.
				rotationValue = mTargetDegrees - value;
			}
		}

		Vector3 rotation = transform.eulerAngles;
		rotation.y = rotationValue;
		transform.eulerAngles = rotation;
	}
	
	void RotationComplete() {
		mFlipping = false;
	}
}
