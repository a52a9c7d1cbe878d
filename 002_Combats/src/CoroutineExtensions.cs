/*
 * StartCoroutine<T>: starts on a MonoBehaviour a coroutine that gives back a value of type T
 * (see Coroutine<T>).
 */
using System.Collections;
using UnityEngine;

public static class CoroutineExtensions
{
	public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour owner, IEnumerator routine)
	{
		return new Coroutine<T>(owner, routine);
	}
}
