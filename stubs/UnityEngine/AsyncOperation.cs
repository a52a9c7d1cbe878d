// Stand-in for the Unity engine: a scene load that completes over the next frames; a coroutine can
// wait on it.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal Action mComplete;
		float mProgress;
		bool mIsDone;

		public bool isDone
		{
			get { return mIsDone; }
		}

		public float progress
		{
			get { return mProgress; }
		}

		public bool allowSceneActivation { get; set; } = true;

		// Called once a frame: loads up to 0.9, then completes when activation is allowed.
		internal bool Advance()
		{
			if (mProgress < 0.9f)
			{
				mProgress = 0.9f;
			}
			if (allowSceneActivation)
			{
				mComplete();
				mProgress = 1f;
				mIsDone = true;
			}
			return mIsDone;
		}
	}
}
