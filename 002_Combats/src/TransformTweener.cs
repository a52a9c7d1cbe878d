/*
 * Runs the tweens of iTweenExtensions that iTween has no call for here: a rotation back from a
 * given one, and a shake of the position. They are iTween value tweens on this object, whose
 * updates come back to this component by message. iTweenExtensions adds it when first needed.
 */
using UnityEngine;

public class TransformTweener : MonoBehaviour
{
	private static readonly string ROTATE_TWEEN = "TransformTweener Rotate";
	private static readonly string SHAKE_TWEEN = "TransformTweener Shake";

	private Vector3 mShakeOrigin;
	private Vector3 mShakeAmount;
	private bool mShaking;

	public void RotateFrom(Vector3 rotation, float time, float delay)
	{
		Vector3 target = transform.eulerAngles;
		transform.eulerAngles = rotation;

		iTween.StopByName(gameObject, ROTATE_TWEEN);
		iTween.ValueTo(gameObject, iTween.Hash("name", ROTATE_TWEEN,
		                                       "from", rotation,
		                                       "to", target,
		                                       "time", time,
		                                       "delay", delay,
		                                       "onupdate", "OnRotateTween"));
	}

	public void ShakePosition(Vector3 amount, float time)
	{
		// A shake over a shake ends where the first one started.
		if (!mShaking)
		{
			mShakeOrigin = transform.position;
			mShaking = true;
		}
		mShakeAmount = amount;

		iTween.StopByName(gameObject, SHAKE_TWEEN);
		iTween.ValueTo(gameObject, iTween.Hash("name", SHAKE_TWEEN,
		                                       "from", 1f,
		                                       "to", 0f,
		                                       "time", time,
		                                       "easetype", EaseType.linear.ToString(),
		                                       "onupdate", "OnShakeTween",
		                                       "oncomplete", "OnShakeTweenComplete"));
	}

	private void OnRotateTween(Vector3 rotation)
	{
		transform.eulerAngles = rotation;
	}

	private void OnShakeTween(float strength)
	{
		Vector3 offset = new Vector3(Random.Range(-1f, 1f) * mShakeAmount.x,
		                             Random.Range(-1f, 1f) * mShakeAmount.y,
		                             Random.Range(-1f, 1f) * mShakeAmount.z);
		transform.position = mShakeOrigin + offset * strength;
	}

	private void OnShakeTweenComplete()
	{
		transform.position = mShakeOrigin;
		mShaking = false;
	}
}
