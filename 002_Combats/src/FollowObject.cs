/*
 * Keeps this object on another one that may move (a button, a building), while enabled.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
	private Transform mTarget;

	public void Follow(Transform target)
	{
		mTarget = target;
	}

	private void LateUpdate()
	{
		if (mTarget != null)
		{
			transform.position = mTarget.position;
		}
	}
}
