/*
 * UnityEvent with a TrainingBarController argument; TrainingBarController invokes it, passing
 * itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class TrainingCountDownFinished : UnityEvent <TrainingBarController>
{}
