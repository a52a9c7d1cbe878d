// Stand-in for the Unity engine: a sound asset (no samples; only its length).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
