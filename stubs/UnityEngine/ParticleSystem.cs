// Stand-in for the Unity engine: a particle system with no particles. Once played it stays alive for
// its duration.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool mPlaying;
		private float mStartTime;

		public float duration { get; set; } = 5f;

		public void Play()
		{
			mPlaying = true;
			mStartTime = Time.time;
		}

		public bool IsAlive()
		{
			return mPlaying && Time.time - mStartTime < duration;
		}
	}
}
