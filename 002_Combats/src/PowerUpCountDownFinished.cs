/*
 * UnityEvent type whose listeners receive a PowerUpBarController.
 */
using UnityEngine;
using UnityEngine.Events;

public class PowerUpCountDownFinished : UnityEvent <PowerUpBarController>
{}
