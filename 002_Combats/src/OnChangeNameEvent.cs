/*
 * Serializable UnityEvent carrying two ints, so listeners can be wired in the Inspector.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class OnChangeNameEvent : UnityEvent<int, int> { }
