/*
 * Records a die's local position and rotation on every physics step while recording, and replays a
 * TransformHistory one frame per step while playing. When replay runs out of frames, it raises the
 * die's onShowNumber event once. Its own listener on that event then stops both recording and
 * playback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Combats
{
	/// <summary>
	/// Dice recorder.
	/// Record the dice transfrom. Using to perform the same dice throw
	/// </summary>
	public class DiceRecorder : MonoBehaviour 
	{
		public TransformHistory History;
		DiceMaster.Dice mDie = null;

		public List<Vector3> LocalPositionHistory;
		public List<Quaternion> LocalRotationHistory;

		bool mIsRecording = false;
		bool mIsPlaying = false;
		int  mIndex 	= 0;
		
		Rigidbody mRigidBody 	= null;
		bool 	  mNotified 	= false;
		
		void Awake () 
		{
			mDie 				 = GetComponent<DiceMaster.Dice>();
			mDie.onShowNumber.AddListener(OnShowNumber);
			LocalPositionHistory = new List<Vector3>();
			LocalRotationHistory = new List<Quaternion>();
			mRigidBody 			 = GetComponent<Rigidbody>();
		}
		
		void FixedUpdate () 
		{
			if(mIsRecording)
			{
				LocalPositionHistory.Add(transform.localPosition);
				LocalRotationHistory.Add(transform.localRotation);
			}
			if(mIsPlaying)
			{
				// Replay stops at the shorter of the two arrays; for example, 120 positions and
				// 118 rotations play 118 frames.
				if(mIndex < History.LocalPosition.Length && mIndex < History.LocalRotation.Length)
				{
					transform.localPosition = History.LocalPosition[mIndex];
					transform.localRotation = History.LocalRotation[mIndex];
					mIndex++;
				}
				else if(!mNotified)
				{
					if(mDie.onShowNumber != null) mDie.onShowNumber.Invoke(mDie.GetShownNumber());
					mNotified = true;
				}
			}
		}
		
		public void StartRecording()
		{
			mIsRecording 	 = true;
		}
		
		public void StopRecording()
		{
			mIsRecording 	 = false;
		}
		
		public void StartPlaying()
		{
			mIsPlaying 		 = true;
			// Making the body kinematic keeps physics from fighting the positions written each
			// step.
			mRigidBody.isKinematic = true;
			mNotified 		 = false;
		}
		
		public void StopPlaying()
		{
			mIsPlaying 		 = false;
		}
		
		void OnShowNumber(int number)
		{
			// Unsubscribes first, so a later show-number event no longer stops this recorder.
			mDie.onShowNumber.RemoveListener(OnShowNumber);

			StopRecording();
			StopPlaying();
		}
	}
}
