// Stand-in for the Unity engine: a sound source. Nothing is heard; a played clip counts as playing
// for its length (or until stopped, when it loops).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		// Serialized, so that a scene's source always has its clip.
		[SerializeField]
		private AudioClip mClip;
		private bool mPlaying;
		private float mStartTime;

		public AudioClip clip
		{
			get { return mClip; }
			set { mClip = value; }
		}
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return mPlaying && clip != null && (loop || Time.time - mStartTime < clip.length); }
		}

		public void Play()
		{
			mPlaying = true;
			mStartTime = Time.time;
		}

		public void Stop()
		{
			mPlaying = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}
}
