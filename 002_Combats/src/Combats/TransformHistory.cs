using UnityEngine;

namespace Combats
{
	/// <summary>
	/// One recorded die throw: the die's local position and rotation at each physics step.
	/// </summary>
	public class TransformHistory : ScriptableObject
	{
		public Vector3[] LocalPosition;
		public Quaternion[] LocalRotation;
	}
}
