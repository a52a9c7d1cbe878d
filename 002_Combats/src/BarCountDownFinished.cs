/*
 * Serializable UnityEvent with a ConstructionBarController argument, assignable in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[System.Serializable]
public class BarCountDownFinished : UnityEvent <ConstructionBarController>
{}
