/*
 * A coroutine that gives back a value: Value is the last object of type T that the routine
 * yielded (default(T) until then); its other yields (waits, nested routines, null) are waited on
 * as usual. Yield coroutine to wait for the routine to end. MonoBehaviour.StartCoroutine<T>
 * starts one.
 */
using System.Collections;
using UnityEngine;

public class Coroutine<T>
{
	public Coroutine coroutine;

	private IEnumerator mRoutine;

	public Coroutine(MonoBehaviour owner, IEnumerator routine)
	{
		mRoutine = routine;
		coroutine = owner.StartCoroutine(Run());
	}

	public T Value { get; private set; }

	private IEnumerator Run()
	{
		while (mRoutine.MoveNext())
		{
			// A value is kept and the routine goes on at once; anything else is waited on.
			if (mRoutine.Current is T)
			{
				Value = (T)mRoutine.Current;
			}
			else
			{
				yield return mRoutine.Current;
			}
		}
	}
}
