/*
 * Replays recorded throws for debugging. When PlayBack is on, each die thrown by the sibling
 * DiceThrower gets a new DiceRecorder that plays the next TransformHistory from HistoryData. Those
 * recorders are destroyed when throwing finishes. The dictionary is rebuilt at each throw start
 * and must exist before any die is thrown.
 */
using UnityEngine;
using System.Collections.Generic;
using DiceMaster;

namespace Combats
{
	/// <summary>
	/// Dice throw simulator.
	/// Attach this script to DiceThrower game object.
	/// Used for debugging
	/// </summary>
	public class DiceThrowPlayer : MonoBehaviour 
	{
		public List<TransformHistory> HistoryData;
		public bool PlayBack = false;
		
		DiceThrower mDiceThrower = null;
		
		/// <summary>
		/// Only the keys are used, and the count is the index of the next history, so the third die
		/// plays HistoryData[2]. Dice beyond HistoryData's length are left to physics.
		/// </summary>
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
			if(PlayBack)
			{
				mRecorders = new Dictionary<DiceRecorder, TransformHistory>();
			}
		}

		void OnDiceThrown(Dice dice)
		{
			if(PlayBack && HistoryData.Count > mRecorders.Count)
			{
				DiceRecorder recorder = dice.gameObject.AddComponent<DiceRecorder>();
				recorder.History = HistoryData[mRecorders.Count];
				recorder.StartPlaying();
				mRecorders.Add(recorder, null);
			}
		}

		void OnFinishThrowing()
		{
			if(PlayBack)
			{
				foreach(DiceRecorder clone in mRecorders.Keys)
				{
					Destroy(clone);
				}
			}
		}
	}
}
