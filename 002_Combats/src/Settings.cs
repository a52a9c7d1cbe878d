/*
 * Keeps the audio on/off choice in PlayerPrefs, defaulting to on when nothing is stored, and
 * applies it as an AudioListener volume of 1 or 0. Every change, including the first load in
 * Awake, writes the pref and raises OnSettingsChange.
 */
using UnityEngine;
using UnityEngine.Events;

public class Settings : Singleton<Settings> {
	private static readonly string AUDIO_ENABLED = "audioEnabled";
	public UnityEvent OnSettingsChange = new UnityEvent();
	[SerializeField]
	private bool mAudioEnabled;

	private void Awake ()
	{
		int audioActive;
		if (PlayerPrefs.HasKey(AUDIO_ENABLED))
		{
			audioActive = PlayerPrefs.GetInt(AUDIO_ENABLED);
		}
		else
		{
			audioActive = 1;
		}
		// Any stored positive value counts as on; zero or a negative value counts as off.
		mAudioEnabled = audioActive > 0 ? true : false;
		SetAudioEnabled(mAudioEnabled);
	}

	public bool AudioEnabled
	{
		get { return mAudioEnabled; }
		set { SetAudioEnabled(value); }
	}

	private void SetAudioEnabled(bool enabled)
	{
		mAudioEnabled = enabled;
		int audio = enabled ? 1 : 0;
		PlayerPrefs.SetInt(AUDIO_ENABLED, audio);
		AudioListener.volume = mAudioEnabled ? 1f : 0f;
		Notify();
	}

	private void Notify()
	{
		if(OnSettingsChange != null)
		{
			OnSettingsChange.Invoke();
		}
	}
}
