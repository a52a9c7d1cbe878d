/*
 * Reloads the game's first scene when the application regains the focus after a long time away,
 * so that a player coming back starts again from fresh data. That is strict mode. The screens that
 * hand the focus to the device for a while (the image picker, the keyboard, the store, the
 * Facebook login, the permission dialogs) turn it off first, so that coming back from them does
 * not reload the game.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ApplicationFocusManager : MonoBehaviour
{
	[Header("Settings")]
	public string FirstSceneName = "InitialLoadingScene";
	public float MaxSecondsAway = 300f;

	/// <summary>
	/// Raised just before the first scene is loaded again.
	/// </summary>
	public UnityEvent OnGameReloaded = new UnityEvent();

	private bool mStrict = true;
	private bool mRestoreStrictOnFocus;
	private bool mAway;
	private DateTime mFocusLostTime;

	/// <summary>
	/// Turns strict mode on or off. With restoreOnFocus it turns on again when the focus next
	/// comes back (after that return is judged); resetAway forgets the absence under way, if any,
	/// so that it reloads nothing.
	/// </summary>
	public void SetStrict(bool strict, bool restoreOnFocus = true, bool resetAway = false)
	{
		mStrict = strict;
		mRestoreStrictOnFocus = restoreOnFocus;
		if (resetAway)
		{
			mAway = false;
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			mAway = true;
			mFocusLostTime = DateTime.UtcNow;
		}
		else if (mAway)
		{
			mAway = false;
			bool reload = mStrict && (DateTime.UtcNow - mFocusLostTime).TotalSeconds > MaxSecondsAway;

			if (mRestoreStrictOnFocus)
			{
				mStrict = true;
				mRestoreStrictOnFocus = false;
			}

			if (reload)
			{
				OnGameReloaded.Invoke();
				SceneManager.LoadScene(FirstSceneName);
			}
		}
	}
}
