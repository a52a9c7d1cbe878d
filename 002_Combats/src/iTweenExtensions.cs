/*
 * Short forms of the iTween calls that the game makes most: a tween of a GameObject's position,
 * scale or rotation from or to a value, in a time, after a delay, with an ease; a shake; and the
 * fade of a CanvasGroup's alpha.
 */
using System;
using UnityEngine;

public static class iTweenExtensions
{
	// iTween's own default ease.
	private const EaseType DEFAULT_EASE = EaseType.easeOutExpo;

	/// <summary>
	/// Readies the object for tweening; called in Awake, before its first tween.
	/// </summary>
	public static void Init(this GameObject target)
	{
		iTween.Init(target);
	}

	public static void ScaleTo(this GameObject target, Vector3 scale, float time, float delay, EaseType easeType)
	{
		iTween.ScaleTo(target, iTween.Hash("scale", scale, "time", time, "delay", delay, "easetype", easeType.ToString()));
	}

	/// <summary>
	/// Sets the scale to the given one at once, and tweens it back to the scale it had.
	/// </summary>
	public static void ScaleFrom(this GameObject target, Vector3 scale, float time, float delay, EaseType easeType = DEFAULT_EASE)
	{
		iTween.ScaleFrom(target, iTween.Hash("scale", scale, "time", time, "delay", delay, "easetype", easeType.ToString()));
	}

	public static void MoveTo(this GameObject target, Vector3 position, float time, float delay, EaseType easeType)
	{
		iTween.MoveTo(target, iTween.Hash("position", position, "time", time, "delay", delay, "easetype", easeType.ToString()));
	}

	/// <summary>
	/// Sets the position to the given one at once, and tweens it back to the position it had.
	/// </summary>
	public static void MoveFrom(this GameObject target, Vector3 position, float time, float delay, EaseType easeType = DEFAULT_EASE)
	{
		iTween.MoveFrom(target, iTween.Hash("position", position, "time", time, "delay", delay, "easetype", easeType.ToString()));
	}

	/// <summary>
	/// Moves the object by the given amount from where it is now.
	/// </summary>
	public static void MoveAdd(this GameObject target, Vector3 amount, float time, float delay, EaseType easeType)
	{
		MoveTo(target, target.transform.position + amount, time, delay, easeType);
	}

	/// <summary>
	/// Sets the rotation (Euler angles) to the given one at once, and tweens it back to the one it
	/// had.
	/// </summary>
	public static void RotateFrom(this GameObject target, Vector3 rotation, float time, float delay)
	{
		target.GetSafeComponent<TransformTweener>().RotateFrom(rotation, time, delay);
	}

	/// <summary>
	/// Shakes the position by up to the given amount on each axis, less and less over the time,
	/// and puts it back where it was.
	/// </summary>
	public static void ShakePosition(this GameObject target, Vector3 amount, float time)
	{
		target.GetSafeComponent<TransformTweener>().ShakePosition(amount, time);
	}

	/// <summary>
	/// Fades the group's alpha to the given one, then calls onComplete. A fade already running on
	/// the group stops.
	/// </summary>
	public static void AlphaTo(this CanvasGroup group, float alpha, float time, Action onComplete = null, float delay = 0f)
	{
		CanvasGroupTweener[] running = group.gameObject.GetComponents<CanvasGroupTweener>();
		for (int i = 0; i < running.Length; i++)
		{
			running[i].Stop();
		}
		group.gameObject.AddComponent<CanvasGroupTweener>().Init(group, alpha, time, delay, onComplete);
	}
}
