using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Combats
{
	/// <summary>
	/// Plays the combat's sounds. Each clip is found by the name of its SoundClip value.
	/// </summary>
	public class AudioManager : Singleton<AudioManager>
	{
		public enum SoundClip
		{
			Horn,
			MatchStarts,
			Combat,
			MatchEnds,
			AddSpeed,
			AddAttack,
			AddDefense,
			VisitorDefendsPoints,
			LocalDefendsPoint,
			FighterHit,
			CoinBag,
			Crowd1,
			Victory,
			Defeat,
			Draw
		}

		public AudioClip[] clips;

		private Dictionary<AudioSource, SoundClip> mSources = new Dictionary<AudioSource, SoundClip>();

		public void Play(SoundClip clip, float volume = 1f, float pitch = 1f, bool loop = false)
		{
			AudioClip audioClip = System.Array.Find(clips, x => x.name == clip.ToString());
			if (audioClip != null)
			{
				AudioSource source = GetFreeSource();
				source.clip = audioClip;
				source.volume = volume;
				source.pitch = pitch;
				source.loop = loop;
				source.Play();
				mSources[source] = clip;
			}
		}

		/// <summary>
		/// Stops the sources playing the clip: all of them, or only the first one found.
		/// </summary>
		public void StopSoundByType(SoundClip clip, bool all)
		{
			foreach (AudioSource source in GetSources(clip))
			{
				source.Stop();
				if (!all)
				{
					break;
				}
			}
		}

		/// <summary>
		/// After the delay, fades the sources playing the clip to silence, then stops them if asked.
		/// </summary>
		public void FadeOutByType(SoundClip clip, float delay, float time, bool stop)
		{
			foreach (AudioSource source in GetSources(clip))
			{
				StartCoroutine(FadeOut(source, delay, time, stop));
			}
		}

		private IEnumerator FadeOut(AudioSource source, float delay, float time, bool stop)
		{
			yield return new WaitForSeconds(delay);

			float initialVolume = source.volume;
			float elapsed = 0f;
			while (elapsed < time)
			{
				elapsed += Time.deltaTime;
				source.volume = Mathf.Lerp(initialVolume, 0f, elapsed / time);
				yield return null;
			}

			if (stop)
			{
				source.Stop();
			}
		}

		private List<AudioSource> GetSources(SoundClip clip)
		{
			List<AudioSource> sources = new List<AudioSource>();
			foreach (KeyValuePair<AudioSource, SoundClip> pair in mSources)
			{
				if (pair.Value == clip && pair.Key.isPlaying)
				{
					sources.Add(pair.Key);
				}
			}
			return sources;
		}

		private AudioSource GetFreeSource()
		{
			foreach (AudioSource source in mSources.Keys)
			{
				if (!source.isPlaying)
				{
					return source;
				}
			}
			return gameObject.AddComponent<AudioSource>();
		}
	}
}
