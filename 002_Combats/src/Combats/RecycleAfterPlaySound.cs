/*
 * Each time the object is enabled, starts one coroutine that waits for its AudioSource clip's
 * length. OnEnable clears the flag so the wait restarts on every reuse.
 */
using UnityEngine;

namespace Combats {
	[RequireComponent(typeof(AudioSource))]
	public class RecycleAfterPlaySound : MonoBehaviour {
		private AudioSource source;
		private float clipDuration;
		private bool initialized;

		void Awake () {
			source = this.gameObject.GetSafeComponent<AudioSource>();
		}

		void OnEnable () {
			initialized = false;
		}

		void Update () {
			if (!initialized) {
				StartCoroutine( WaitForEnd(source.clip.length) );
				initialized = true;
			}
		}

		System.Collections.IEnumerator WaitForEnd (float time) {
			yield return new WaitForSeconds(time);
		} 
	}
}
