/*
 * A running timer of a building's construction or a fighter's training. It ticks OnTimerTick with
 * the seconds gone since the object's initial time, and when the object's final time is reached
 * it gives the object what the finished process gives and raises OnProcessFinished, once.
 * TerminateProcess ends it now (the caller has already given the object its due) and
 * CancelProcess ends it without giving anything.
 */
using UnityEngine;

public abstract class Process<T> : MonoBehaviour where T : IProcessable
{
	public T mObj;

	public OnProcessEvent<T> OnProcessFinished;
	public OnProcessEvent<T> OnProcessCanceled;
	public ProcessTimeEvent<T> OnTimerTick;

	private int mLastTick = -1;
	private bool mEnded;

	#region Properties
	/// <summary>
	/// Seconds gone since the object's initial time, from 0 to the process's length. The times
	/// are read from the object, as the commands set them after the process is added.
	/// </summary>
	public int elapsedTime
	{
		get
		{
			int elapsed = Mathf.FloorToInt((float)(Cache.Instance.BackendUtcNow - mObj.GetInitialTime()).TotalSeconds);
			return Mathf.Clamp(elapsed, 0, Mathf.Max(TotalTime, 0));
		}
	}

	private int TotalTime
	{
		get { return Mathf.FloorToInt((float)(mObj.GetFinalTime() - mObj.GetInitialTime()).TotalSeconds); }
	}
	#endregion

	public void Init(T obj)
	{
		mObj = obj;
	}

	/// <summary>
	/// Seconds left until the final time.
	/// </summary>
	public int GetRemainingTime()
	{
		return Mathf.Max(TotalTime, 0) - elapsedTime;
	}

	/// <summary>
	/// Ticks again with the times the server gave. The commands copy them into mObj first, and
	/// mObj is kept, as Cache finds its processes by it.
	/// </summary>
	public void UpdateProcess(T obj)
	{
		mLastTick = -1;
	}

	public void CancelProcess()
	{
		if (!mEnded)
		{
			mEnded = true;
			if (OnProcessCanceled != null)
			{
				OnProcessCanceled(this);
			}
		}
	}

	public void TerminateProcess()
	{
		if (!mEnded)
		{
			mEnded = true;
			if (OnProcessFinished != null)
			{
				OnProcessFinished(this);
			}
		}
	}

	/// <summary>
	/// Gives the object what the finished process gives it.
	/// </summary>
	protected abstract void Finish();

	void Update()
	{
		if (mEnded)
			return;

		int elapsed = elapsedTime;
		if (elapsed != mLastTick)
		{
			mLastTick = elapsed;
			if (OnTimerTick != null)
			{
				OnTimerTick(this, elapsed);
			}
		}

		if (!mEnded && Cache.Instance.BackendUtcNow >= mObj.GetFinalTime())
		{
			Finish();
			TerminateProcess();
		}
	}
}
