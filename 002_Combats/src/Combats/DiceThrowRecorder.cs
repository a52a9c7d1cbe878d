/*
 * Records throws. When Record is on, each die thrown by the sibling DiceThrower gets a
 * DiceRecorder paired with the next TransformHistory in HistoryData. When throwing finishes, each
 * recorder's lists are copied into the arrays of its paired history, and the recorder is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using DiceMaster;

namespace Combats
{
	/// <summary>
	/// Dice throw recorder.
	/// Attach this script to DiceThrower game object.
	/// Used for recoring dice transform data
	/// </summary>
	public class DiceThrowRecorder : MonoBehaviour 
	{
		public List<TransformHistory> HistoryData;
		public bool Record = false;

		DiceThrower mDiceThrower = null;

		Dictionary<DiceRecorder, TransformHistory> mRecorders;

		void Awake()
		{
			mDiceThrower = GetComponent<DiceThrower>();
		}

		void OnEnable()
		{
			if(mDiceThrower != null)
			{
				mDiceThrower.OnStartThrowing.AddListener(OnStartThrowing);
				mDiceThrower.OnDiceThrown.AddListener(OnDiceThrown);
				mDiceThrower.OnFinishThrowing.AddListener(OnFinishThrowing);
			}
		}

		void OnDisable()
		{
			if(mDiceThrower != null)
			{
				mDiceThrower.OnStartThrowing.RemoveListener(OnStartThrowing);
				mDiceThrower.OnDiceThrown.RemoveListener(OnDiceThrown);
				mDiceThrower.OnFinishThrowing.RemoveListener(OnFinishThrowing);
			}
		}

		void OnStartThrowing()
		{
			if(Record) 
			{
				mRecorders = new Dictionary<DiceRecorder,TransformHistory>();
			}
		}

		void OnDiceThrown(Dice dice)
		{
			// Short-circuiting leaves mRecorders untouched when Record is off. Dice beyond the
			// number of histories are not recorded.
			if(Record && HistoryData.Count > mRecorders.Count)
			{
				DiceRecorder recorder = dice.gameObject.AddComponent<DiceRecorder>();
				recorder.StartRecording();
				mRecorders.Add(recorder, HistoryData[mRecorders.Count]);
			}
		}

		void OnFinishThrowing()
		{
			if(Record)
			{
				foreach(var clone in mRecorders)
				{
					// Both lists grow together in FixedUpdate, so equal lengths are expected.
					// Otherwise nothing is copied and the recorder stays on the die.
					if(clone.Key.LocalPositionHistory.Count == clone.Key.LocalRotationHistory.Count)
					{
						// Fresh arrays sized to the recorded frame count replace any earlier data
						// in the history asset.
						clone.Value.LocalPosition = new Vector3[clone.Key.LocalPositionHistory.Count];
						clone.Value.LocalRotation = new Quaternion[clone.Key.LocalRotationHistory.Count];
						
						for(int i = 0; i < clone.Key.LocalPositionHistory.Count; i++)
						{
							clone.Value.LocalPosition[i] = clone.Key.LocalPositionHistory[i];
							clone.Value.LocalRotation[i] = clone.Key.LocalRotationHistory[i];
						}
						Destroy(clone.Key);
					}
					else
					{
						Debug.LogError("Position and Rotation history's length differs", this);
					}
				}
			}
		}
	}
}
