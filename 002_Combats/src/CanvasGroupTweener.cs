/*
 * Fades a CanvasGroup's alpha to a value over a time, after a delay, then calls back and removes
 * itself. CanvasGroup.AlphaTo adds one to the group's object; destroying it stops the fade.
 */
using System;
using UnityEngine;

public class CanvasGroupTweener : MonoBehaviour
{
	private CanvasGroup mGroup;
	private float mFrom;
	private float mTo;
	private float mTime;
	private float mDelay;
	private float mElapsed;
	private bool mFading;
	private Action mOnComplete;

	public void Init(CanvasGroup group, float alpha, float time, float delay, Action onComplete)
	{
		mGroup = group;
		mTo = alpha;
		mTime = time;
		mDelay = delay;
		mOnComplete = onComplete;
	}

	/// <summary>
	/// Ends the fade where it is, without calling back.
	/// </summary>
	public void Stop()
	{
		enabled = false;
		Destroy(this);
	}

	private void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < mDelay)
		{
			return;
		}

		// The fade starts from the alpha that the group has once the delay is over.
		if (!mFading)
		{
			mFrom = mGroup.alpha;
			mFading = true;
		}

		float progress = mTime > 0f ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1f;
		mGroup.alpha = Mathf.Lerp(mFrom, mTo, progress);

		if (progress >= 1f)
		{
			Stop();
			if (mOnComplete != null)
			{
				mOnComplete();
			}
		}
	}
}
