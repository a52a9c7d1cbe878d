/*
 * Plays once, at the world origin, the first clip whose name equals soundName; an unknown name
 * plays nothing.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager> {
	public AudioClip[] clips;
	public void PlaySoundByName(string soundName)
	{
		foreach (var sound in clips)
		{
			if (sound.name == soundName)
			{
				AudioSource.PlayClipAtPoint(sound, Vector3.zero);
				return;
			}
		}
	}
}
